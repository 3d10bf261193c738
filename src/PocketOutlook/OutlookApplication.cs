using System;
using InTheHand.Runtime.InteropServices;

namespace InTheHand.PocketOutlook
{
	/// <summary>
	/// Represents a session with the Pocket Outlook object store.
	/// </summary>
	public sealed class OutlookApplication : ComObject
	{
		private const int CLSCTX_INPROC_SERVER = 1;

		[System.Runtime.InteropServices.DllImport("ole32.dll", EntryPoint = "CoCreateInstance")]
		private static extern int CoCreateInstance(ref Guid rclsid, IntPtr pUnkOuter, int dwClsContext, ref Guid riid, out IntPtr ppv);

		/// <summary>
		/// Creates the application object and logs on to the store.
		/// </summary>
		public OutlookApplication()
			: base(CreateApplication())
		{
			// Logon with no parent window.
			PropertySet(28, VarEnum.VT_I4, 0);
		}

		private static IntPtr CreateApplication()
		{
			Guid clsid = new Guid("05058F23-20BE-11d2-8F18-0000F87A4335");
			Guid iid = new Guid("05058F22-20BE-11d2-8F18-0000F87A4335");
			IntPtr pIPOutlookApp;
			ComMarshal.ThrowExceptionForHR(CoCreateInstance(ref clsid, IntPtr.Zero, CLSCTX_INPROC_SERVER, ref iid, out pIPOutlookApp));
			return pIPOutlookApp;
		}

		/// <summary>
		/// Creates a new Task.
		/// </summary>
		public Task CreateTask()
		{
			IntPtr pITask = (IntPtr) PropertyGet(44, VarEnum.VT_DISPATCH, (int)ItemType.Task);
			return new Task(this, ref pITask);
		}

		/// <summary>
		/// Creates a new Appointment.
		/// </summary>
		public Appointment CreateAppointment()
		{
			IntPtr pIAppointment = (IntPtr) PropertyGet(44, VarEnum.VT_DISPATCH, (int)ItemType.Appointment);
			return new Appointment(this, ref pIAppointment);
		}

		/// <summary>
		/// Logs off before the pointer is released.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
				Invoke(32);
			base.Dispose(disposing);
		}
	}
}
