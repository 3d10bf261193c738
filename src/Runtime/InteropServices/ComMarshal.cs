using System;
using System.Runtime.InteropServices;

namespace InTheHand.Runtime.InteropServices
{
	/// <summary>
	/// Local memory and HRESULT helpers, as on the device.
	/// </summary>
	internal static class ComMarshal
	{
		private const int LPTR = 0x40;

		[DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
		private static extern IntPtr LocalAlloc(int uFlags, int uBytes);

		[DllImport("coredll.dll", EntryPoint = "LocalFree")]
		private static extern IntPtr LocalFree(IntPtr hMem);

		/// <summary>
		/// Allocates zeroed local memory of the given size.
		/// </summary>
		public static IntPtr AllocHGlobal(int cb)
		{
			return LocalAlloc(LPTR, cb);
		}

		/// <summary>
		/// Frees memory from <see cref="AllocHGlobal"/>.
		/// </summary>
		public static void FreeHGlobal(IntPtr hglobal)
		{
			LocalFree(hglobal);
		}

		/// <summary>
		/// Throws the exception that a failure HRESULT stands for; a success does nothing.
		/// </summary>
		public static void ThrowExceptionForHR(int errorCode)
		{
			Marshal.ThrowExceptionForHR(errorCode);
		}
	}
}
