/*
 * Turns a window message registered under a lower-cased file name into Select events whose item
 * type comes from LParam and number from WParam.
 */
namespace InTheHand.PocketOutlook {
using System;
using System.Runtime.InteropServices;
#region PimCommand

    public class PimCommand : Microsoft.WindowsCE.Forms.MessageWindow
    {
        [DllImport("coredll.dll", EntryPoint = "RegisterWindowMessage")]
        private static extern int RegisterWindowMessage(string name);

        private int msg = 0;

        public event PimEventHandler Select = null;

        public PimCommand(string filename)
        {
            // Lower-casing means file names differing only in case register the same message id.
            msg = PimCommand.RegisterWindowMessage(filename.ToLower());
        }

        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            if (m.Msg == msg)
            {
                if (Select != null)
                    Select(this, new PimEventArgs((ItemType)(int)m.LParam, (int)m.WParam));
                // The sender gets this window's handle back even when no handler is attached.
                m.Result = Hwnd;
            }

            base.WndProc (ref m);
        }
    }
#endregion PimCommand
}
