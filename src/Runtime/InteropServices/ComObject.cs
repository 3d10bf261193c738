using System;
using System.Runtime.InteropServices;

namespace InTheHand.Runtime.InteropServices
{
	/// <summary>
	/// Wraps a COM interface pointer. Each method is named by its byte offset in the 32-bit vtable,
	/// so offset 28 is the first method after those of IUnknown and IDispatch. The methods are called
	/// through unmanaged function pointers: a delegate from Marshal.GetDelegateForFunctionPointer would
	/// be the server's own delegate, of another type, when the server is managed code in this process.
	/// </summary>
	public abstract unsafe class ComObject : IDisposable
	{
		/// <summary>
		/// The interface pointer; zero once released.
		/// </summary>
		protected IntPtr mPointer;

		/// <summary>
		/// The object takes over the reference that the pointer holds.
		/// </summary>
		protected ComObject(IntPtr pointer)
		{
			mPointer = pointer;
		}

		/// <summary>
		/// Gets whether the interface pointer has been released.
		/// </summary>
		public bool IsDisposed
		{
			get { return mPointer == IntPtr.Zero; }
		}

		private IntPtr Method(int offset)
		{
			IntPtr vtable = Marshal.ReadIntPtr(mPointer);
			return Marshal.ReadIntPtr(vtable, offset / 4 * IntPtr.Size);
		}

		/// <summary>
		/// Calls a property get and returns its value as the given type.
		/// </summary>
		protected object PropertyGet(int offset, VarEnum type)
		{
			long value = 0;
			ComMarshal.ThrowExceptionForHR(((delegate* unmanaged<IntPtr, long*, int>)Method(offset))(mPointer, &value));
			return FromValue(type, value);
		}

		/// <summary>
		/// Calls a method that takes one integer and returns a value, such as an indexed item.
		/// </summary>
		protected object PropertyGet(int offset, VarEnum type, int index)
		{
			long value = 0;
			ComMarshal.ThrowExceptionForHR(((delegate* unmanaged<IntPtr, int, long*, int>)Method(offset))(mPointer, index, &value));
			return FromValue(type, value);
		}

		private static object FromValue(VarEnum type, long value)
		{
			switch (type)
			{
				case VarEnum.VT_I4:
					return (int)value;
				case VarEnum.VT_DATE:
					return DateTime.FromOADate(BitConverter.Int64BitsToDouble(value));
				case VarEnum.VT_BSTR:
					// The caller owns the returned BSTR and frees it once read.
					IntPtr bstr = new IntPtr(value);
					if (bstr == IntPtr.Zero)
						return null;
					string result = Marshal.PtrToStringBSTR(bstr);
					Marshal.FreeBSTR(bstr);
					return result;
				default:
					return new IntPtr(value);
			}
		}

		/// <summary>
		/// Calls a property put with the value passed as the given type.
		/// </summary>
		protected void PropertySet(int offset, VarEnum type, object value)
		{
			int hresult;
			IntPtr method = Method(offset);
			switch (type)
			{
				case VarEnum.VT_I4:
					hresult = ((delegate* unmanaged<IntPtr, int, int>)method)(mPointer, (int)value);
					break;
				case VarEnum.VT_DATE:
					hresult = ((delegate* unmanaged<IntPtr, double, int>)method)(mPointer, ((DateTime)value).ToOADate());
					break;
				case VarEnum.VT_BSTR:
					IntPtr bstr = Marshal.StringToBSTR((string)value);
					hresult = ((delegate* unmanaged<IntPtr, IntPtr, int>)method)(mPointer, bstr);
					Marshal.FreeBSTR(bstr);
					break;
				default:
					hresult = ((delegate* unmanaged<IntPtr, IntPtr, int>)method)(mPointer, (IntPtr)value);
					break;
			}
			ComMarshal.ThrowExceptionForHR(hresult);
		}

		/// <summary>
		/// Calls a method that takes no argument and returns its HRESULT.
		/// </summary>
		protected int Invoke(int offset)
		{
			return ((delegate* unmanaged<IntPtr, int>)Method(offset))(mPointer);
		}

		/// <summary>
		/// Releases the interface pointer.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the interface pointer once (IUnknown::Release) and zeroes it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (mPointer != IntPtr.Zero)
			{
				Invoke(8);
				mPointer = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Releases the pointer of an object that was not disposed.
		/// </summary>
		~ComObject()
		{
			Dispose(false);
		}
	}
}
