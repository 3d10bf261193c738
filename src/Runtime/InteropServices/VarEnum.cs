namespace InTheHand.Runtime.InteropServices
{
	/// <summary>
	/// The COM variant types in which the store's properties are passed.
	/// </summary>
	public enum VarEnum
	{
		/// <summary>
		/// 32-bit integer
		/// </summary>
		VT_I4       = 3,
		/// <summary>
		/// OLE date
		/// </summary>
		VT_DATE     = 7,
		/// <summary>
		/// BSTR string
		/// </summary>
		VT_BSTR     = 8,
		/// <summary>
		/// IDispatch pointer
		/// </summary>
		VT_DISPATCH = 9,
		/// <summary>
		/// IUnknown pointer
		/// </summary>
		VT_UNKNOWN  = 13
	}
}
