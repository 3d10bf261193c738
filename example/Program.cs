using System;
using System.Runtime.InteropServices;
using InTheHand.PocketOutlook;
using Microsoft.WindowsCE.Forms;

class Program
{
	[DllImport("coredll.dll", EntryPoint = "RegisterWindowMessage")]
	static extern int RegisterWindowMessage(string name);

	static void Main(string[] args)
	{
		// The host's part: the store that the device would have.
		PimStore.Store.Register();

		using (OutlookApplication application = new OutlookApplication())
		{
			Task task = application.CreateTask();
			task.Subject = args.Length > 0 ? args[0] : "Pay the rent";
			task.DueDate = args.Length > 1 ? DateTime.Parse(args[1]) : DateTime.Today.AddDays(7);
			task.Save();
			Console.WriteLine("Task {0}: {1}, due {2:yyyy-MM-dd}", task.Oid, task, task.DueDate);

			PimCommand command = new PimCommand("example.exe");
			command.Select += (sender, e) => Console.WriteLine("Select: {0} {1}", e.ItemType, e.ItemId);
			// The sender's part: it registers the same name and sends the item to the listener.
			Message m = new Message();
			m.HWnd = command.Hwnd;
			m.Msg = RegisterWindowMessage("example.exe");
			m.WParam = new IntPtr(task.Oid);
			m.LParam = new IntPtr((int)ItemType.Task);
			MessageWindow.SendMessage(ref m);
		}
	}
}
