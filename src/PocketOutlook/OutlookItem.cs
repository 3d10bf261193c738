using System;
using InTheHand.Runtime.InteropServices;

namespace InTheHand.PocketOutlook
{
	/// <summary>
	/// The members common to the items of the store.
	/// </summary>
	public abstract class OutlookItem : ComObject
	{
		OutlookApplication m_application;

		internal OutlookItem(OutlookApplication application, ref IntPtr pItem)
			:base(pItem)
		{
			m_application = application;
		}

		/// <summary>
		/// Returns the <see cref="OutlookApplication"/> object.
		/// </summary>
		public OutlookApplication Application
		{
			get { return m_application; }
		}

		/// <summary>
		/// Gets or sets keywords attached to the item.
		/// </summary>
		public abstract string Categories { get; set; }
		/// <summary>
		/// The main body text of the item.
		/// </summary>
		public abstract string Body { get; set; }
		/// <summary>
		/// Gets or sets handwriting (<i>Ink</i>) in the body of the item.
		/// </summary>
		public abstract byte[] BodyInk { get; set; }
		/// <summary>
		/// Gets the object identifier for the item.
		/// </summary>
		public abstract int Oid { get; }
		/// <summary>
		/// Saves the item.
		/// </summary>
		public abstract void Save();
		/// <summary>
		/// Deletes the item.
		/// </summary>
		public abstract void Delete();
		/// <summary>
		/// Returns a copy of the item.
		/// </summary>
		public abstract OutlookItem Copy();
		/// <summary>
		/// Displays the item to the user.
		/// </summary>
		public abstract void Display();
	}
}
