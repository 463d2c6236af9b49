using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Extensibility;
using System.Diagnostics;
using Microsoft.Office.Interop.Outlook;

namespace QueOutlookAddin
{
    [ProgId("QueOutlookAddin.Connect"), Guid("F430E2F1-067E-430A-BF10-BCCB58DE1917")]
    public partial class Connect : IDTExtensibility2
    {
        //Declare AddIn Private Vars
        private Microsoft.Office.Interop.Outlook.Application m_outlook;
        private Microsoft.Office.Interop.Outlook.ExplorerClass m_explorerclass;
        private Inspectors m_inspectors;

        private static string m_strDorlerenLocation = "DorlerenLocation";
        public static string DorlerenLocation
        {
            get
            {
                return m_strDorlerenLocation;
            }
        }

        private string m_strPageName = "Dorleren Mobile";
        private List<ContactItemMgr> m_rgContactItemMgr = new List<ContactItemMgr>();

        public Connect()
        {
        }

        #region IDTExtensibility2 Members

        // Implementation of OnConnection Method of the IDTExtensibility2 interface
        // Receives notification that the Add-in is being loaded
        public void OnConnection
        (
            Object application,
            ext_ConnectMode connectMode,
            Object addInInst,
            ref Array custom
        )
        {
            // create instance of the outlook application
            m_outlook = application as Microsoft.Office.Interop.Outlook.Application;

            //Add the commandbar control and event handler
            InitializeAddIn();
        }

        // Implementation of OnBeginShutdown Method of the IDTExtensibility2 interface
        // Receives notification that the host application is being unloaded
        public void OnBeginShutdown(ref System.Array custom)
        {
        }

        // Implementation of OnDisconnection Method of the IDTExtensibility2 interface
        // Receives notification that the Add-in is being unloaded
        public void OnDisconnection
        (
            ext_DisconnectMode disconnectMode,
            ref System.Array custom
        )
        {
            // A restart still pending from a main-window close must not set up an unloaded add-in.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            ShutDownAddIn();
        }

        // Implementation of OnAddInsUpdate Method of the IDTExtensibility2 interface
        // Receives notification that the collection of Add-ins has changed
        public void OnAddInsUpdate(ref System.Array custom)
        {
        }

        // Implementation of OnStartupComplete Method of the IDTExtensibility2 interface
        // Receives notification that the host application has completed loading
        public void OnStartupComplete(ref System.Array custom)
        {

        }

        /// <summary>
        /// Calls DorlerenLocationChanged by late binding, since the control is only known as a
        /// Forms control; a missing member or a failing call is logged, not thrown.
        /// </summary>
        private void ContactItemMgr_CustomPropertyChangeDorlerenLocation(Microsoft.Vbe.Interop.Forms.Control queControl, string strLocation)
        {
            if (queControl != null)
            {
                try
                {
                    queControl.GetType().InvokeMember("DorlerenLocationChanged",
                        System.Reflection.BindingFlags.InvokeMethod, null, queControl, new Object[] { strLocation });
                }
                catch (System.Exception e)
                {
                    Diagnostics.Msg(TraceLevel.Error, "Error in Connect.ContactItemMgr_CustomPropertyChangeDorlerenLocation: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Matches the closing form by its Guid and asks its control to release itself before the
        /// form goes; a manager with no control is skipped.
        /// </summary>
        private void ContactItemMgr_PreClose(Guid inspectorId)
        {
            foreach (ContactItemMgr contactItemMgr in m_rgContactItemMgr)
            {
                if (contactItemMgr.Id == inspectorId)
                {
                    if (contactItemMgr.QueControl == null)
                    {
                        // Ids are unique per manager, so no later entry can match.
                        break;
                    }

                    try
                    {
                        contactItemMgr.QueControl.GetType().InvokeMember("ReleaseQueControl", System.Reflection.BindingFlags.InvokeMethod, null, contactItemMgr.QueControl, null);
                    }
                    catch (System.Exception e)
                    {
                        Diagnostics.Msg(TraceLevel.Error, "Error in Connect.ContactItemMgr_PreClose - ReleaseQueControl: " + e.Message);
                    }

                    break;
                }
            }
        }

        private void ContactItemMgr_Close(Guid inspectorId)
        {
            foreach (ContactItemMgr contactItemMgr in m_rgContactItemMgr)
            {
                if (contactItemMgr.Id == inspectorId)
                {
                    // Removing during foreach is allowed here only because the loop breaks right
                    // away; continuing would throw on the changed list.
                    m_rgContactItemMgr.Remove(contactItemMgr);
                    break;
                }
            }
        }

        #endregion

        System.Windows.Forms.Timer timer;

        private void StartTimer()
        {
            // Stops any earlier timer so two restarts never run at once.
            if (timer != null)
            {
                timer.Stop();
            }

            timer = new System.Windows.Forms.Timer();
            // Waits 8 seconds after the main window closes before setting the add-in up again.
            timer.Interval = 8000;
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
        }

        public void Timer_Tick(object sender, EventArgs e)
        {
            // One-shot: the timer is stopped and dropped on its first tick, so set-up runs once
            // per close.
            timer.Stop();
            timer = null;

            InitializeAddIn();
        }

        /// <summary>
        /// Tears down listeners for the closed window, then schedules a fresh set-up in case the
        /// host keeps running.
        /// </summary>
        private void Explorer_ExplorerEvents_10_Event_Close()
        {
            ShutDownAddIn();

            StartTimer();
        }

        /// <summary>
        /// Shared by disconnection and main-window close, so it may run twice on the same
        /// listeners.
        /// </summary>
        private void ShutDownAddIn()
        {
            ReleaseExplorerListener();
            ReleaseInspectorListener();
        }

        /// <summary>
        /// Listens to the main window's close, when there is a main window, and to every new form.
        /// </summary>
        private void InitializeAddIn()
        {
            try
            {
                m_explorerclass = m_outlook.ActiveExplorer() as ExplorerClass;
                if (m_explorerclass != null)
                {
                    m_explorerclass.ExplorerEvents_10_Event_Close += new ExplorerEvents_10_CloseEventHandler(Explorer_ExplorerEvents_10_Event_Close);
                }

                m_inspectors = m_outlook.Inspectors;
                m_inspectors.NewInspector += new InspectorsEvents_NewInspectorEventHandler(Inspectors_NewInspector);
            }
            catch (System.Exception e)
            {
                Diagnostics.Msg(TraceLevel.Error, "Error in Connect.InitializeAddIn: " + e.Message);
            }
        }

        /// <summary>
        /// Gives a contact's form a manager and the page with the Que control; other items are left alone.
        /// </summary>
        private void Inspectors_NewInspector(Inspector inspector)
        {
            Microsoft.Office.Interop.Outlook.ContactItem contact = inspector.CurrentItem as Microsoft.Office.Interop.Outlook.ContactItem;
            if (contact != null)
            {
                ContactItemMgr contactItemMgr = new ContactItemMgr(contact);
                contactItemMgr.PreClose += new ContactItemMgr.ContactItemMgrCloseDelegate(ContactItemMgr_PreClose);
                contactItemMgr.Close += new ContactItemMgr.ContactItemMgrCloseDelegate(ContactItemMgr_Close);
                contactItemMgr.CustomPropertyChangeDorlerenLocation += new ContactItemMgr.ContactItemMgrCustomPropertyChange(ContactItemMgr_CustomPropertyChangeDorlerenLocation);
                m_rgContactItemMgr.Add(contactItemMgr);

                try
                {
                    Microsoft.Vbe.Interop.Forms.UserForm page = (Microsoft.Vbe.Interop.Forms.UserForm)inspector.ModifiedFormPages.Add(m_strPageName);
                    contactItemMgr.QueControl = page.Controls.Add("QueControl.QueControl", "QueControl", true);
                }
                catch (System.Exception e)
                {
                    Diagnostics.Msg(TraceLevel.Error, "Error in Connect.Inspectors_NewInspector: " + e.Message);
                }
            }
        }

        private void ReleaseExplorerListener()
        {
            if (m_explorerclass != null)
            {
                m_explorerclass.ExplorerEvents_10_Event_Close -= new ExplorerEvents_10_CloseEventHandler(Explorer_ExplorerEvents_10_Event_Close);
                Disposer.ReleaseDisposeObject(m_explorerclass);
                m_explorerclass = null;
            }
        }

        private void ReleaseInspectorListener()
        {
            if (m_inspectors != null)
            {
                m_inspectors.NewInspector -= new InspectorsEvents_NewInspectorEventHandler(Inspectors_NewInspector);
                Disposer.ReleaseDisposeObject(m_inspectors);
                m_inspectors = null;
            }
        }
    }
}
