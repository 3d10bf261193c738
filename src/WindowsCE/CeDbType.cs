using System;

namespace InTheHand.WindowsCE
{
	/// <summary>
	/// Data types of database properties.
	/// </summary>
	internal enum CeDbType : short
	{
		/// <summary>
		/// Values must match the store's property type codes and must not be renumbered.
		/// </summary>
		Int16    = 2,
		Int32    = 3,
		Double   = 5,
		Boolean  = 11,
		UInt16   = 18,
		UInt32   = 19,
		String   = 31,
		DateTime = 64,
		Object   = 65
	}
}
