/*
 * Releases COM wrappers fully, logging failures, then forces a garbage collection.
 */
using System;
using System.Runtime.InteropServices;

namespace QueOutlookAddin
{
    class Disposer
    {
        public static void ReleaseDisposeObject(Object ob)
        {
            try
            {
                DisposeObject(ob);
            }
            catch (SystemException e)
            {
                QueOutlookAddin.Diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "Error disposing COM Objects in Disposer.ReleaseDisposeObject: " + e.Message);
            }
            finally
            {
                // Runs after every release, even a failed one, so each call blocks for a full
                // collection and finalizer pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        private static void DisposeObject(Object ob)
        {
            try
            {
                // ReleaseComObject returns the remaining count, so the loop repeats until none is
                // left. For example, a wrapper held three times goes 2, 1, 0 and is released in
                // three calls. A null object is skipped.
                if (ob != null)
                {
                    while (Marshal.ReleaseComObject(ob) > 0) ;
                }
            }
            catch (SystemException e)
            {
                QueOutlookAddin.Diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "Error releasing COM Objects in Disposer.DisposeObject: " + e.Message);
            }
        }
    }
}
