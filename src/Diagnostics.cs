/*
 * Static logger. On first use it sets an error-level trace switch, creates a folder under roaming
 * application data, and points a default trace listener at a log file in that folder. Msg adds the
 * date and time to each message.
 */
using System;
using System.Diagnostics;

namespace QueOutlookAddin
{
    public class Diagnostics
    {
        private static TraceSwitch m_ts;
        private static DefaultTraceListener m_defaultListener;
        private static string m_LogFile;

        static Diagnostics()
        {
            // Any level this switch reads from configuration is replaced by the Error level set
            // below.
            m_ts = new TraceSwitch("QueOutlookAddin", "Error Log Object for QueOutlookAddin");
            m_LogFile = "ErrLogQueOutlookAddin.txt";

            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            strPath = strPath + "\\Dorleren\\DorlerenMobilePC\\";
            try
            {
                // A failure to create the folder is ignored, so this step cannot make the static
                // constructor throw.
                System.IO.Directory.CreateDirectory(strPath);
            }
            catch (Exception)
            {
            }

            m_ts.Level = TraceLevel.Error;
            // Removes the first registered listener, normally the built-in default one, and puts
            // in its place one that writes to the log file.
            System.Diagnostics.Trace.Listeners.RemoveAt(0);
            m_defaultListener = new DefaultTraceListener();
            System.Diagnostics.Trace.Listeners.Add(m_defaultListener);
            m_defaultListener.LogFileName = strPath + m_LogFile;
        }

        public static void Msg(TraceLevel level, string strMsg)
        {
            string str = strMsg + "  " + DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString();

            // TraceLevel orders Off=0, Error=1, Warning=2, Info=3, Verbose=4. With the switch at
            // Error, Msg(Error) passes (1 >= 1) while Msg(Warning) is dropped (1 >= 2 fails).
            System.Diagnostics.Trace.WriteLineIf(m_ts.Level >= level, str, "QueOutlookAddin");
        }
    }
}
