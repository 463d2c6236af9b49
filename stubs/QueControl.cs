// Stand-in for the Que control (ProgID QueControl.QueControl): keeps and prints what the add-in tells it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Vbe.Interop.Forms;

namespace Que
{
    [ProgId("QueControl.QueControl")]
    public class QueControl : Control
    {
        public List<string> Told { get; } = new List<string>();

        public void DorlerenLocationChanged(string strLocation)
        {
            Tell("DorlerenLocationChanged(" + strLocation + ")");
        }

        public void ReleaseQueControl()
        {
            Tell("ReleaseQueControl()");
        }

        private void Tell(string str)
        {
            Told.Add(str);
            Console.WriteLine("  QueControl: " + str);
        }
    }
}
