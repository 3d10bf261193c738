// Stand-in for the Compact Framework's Microsoft.WindowsCE.Forms.MessageWindow: a window that has no
// screen, and SendMessage, the sender's part that the host plays, with the members that are called.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.WindowsCE.Forms
{
	/// <summary>
	/// A window that receives messages through <see cref="WndProc"/>.
	/// </summary>
	public class MessageWindow
	{
		static int s_lastHwnd = 0;
		static Dictionary<IntPtr, MessageWindow> s_windows = new Dictionary<IntPtr, MessageWindow>();

		IntPtr m_hwnd;

		/// <summary>
		/// Creates the window with a handle of its own.
		/// </summary>
		public MessageWindow()
		{
			m_hwnd = new IntPtr(Interlocked.Increment(ref s_lastHwnd));
			lock (s_windows)
				s_windows.Add(m_hwnd, this);
		}

		/// <summary>
		/// Gets the window handle.
		/// </summary>
		public IntPtr Hwnd
		{
			get { return m_hwnd; }
		}

		/// <summary>
		/// Handles a message; the base does nothing.
		/// </summary>
		protected virtual void WndProc(ref Message m)
		{
		}

		/// <summary>
		/// Hands the message to the window whose handle is <see cref="Message.HWnd"/>.
		/// </summary>
		public static void SendMessage(ref Message m)
		{
			MessageWindow window;
			lock (s_windows)
				window = s_windows[m.HWnd];
			window.WndProc(ref m);
		}
	}

	/// <summary>
	/// A window message.
	/// </summary>
	public struct Message
	{
		/// <summary>
		/// The handle of the window that receives the message.
		/// </summary>
		public IntPtr HWnd { get; set; }
		/// <summary>
		/// The message identifier.
		/// </summary>
		public int Msg { get; set; }
		/// <summary>
		/// The first parameter.
		/// </summary>
		public IntPtr WParam { get; set; }
		/// <summary>
		/// The second parameter.
		/// </summary>
		public IntPtr LParam { get; set; }
		/// <summary>
		/// The value returned to the sender.
		/// </summary>
		public IntPtr Result { get; set; }
	}
}
