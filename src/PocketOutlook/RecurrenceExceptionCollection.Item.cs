using System;
using InTheHand.Runtime.InteropServices;

namespace  InTheHand.PocketOutlook
{
	public sealed partial class RecurrenceExceptionCollection
	{
		/// <summary>
		/// Returns the exception at the zero-based index.
		/// </summary>
		public RecurrenceException this[int index]
		{
			get
			{
				// The store counts its items from 1.
				IntPtr pIException = (IntPtr) PropertyGet(28, VarEnum.VT_DISPATCH, index + 1);
				return new RecurrenceException(m_application, m_appointment, pIException);
			}
		}
	}
}
