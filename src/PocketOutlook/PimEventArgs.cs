using System;

namespace InTheHand.PocketOutlook
{
	/// <summary>
	/// Provides data for the <see cref="PimCommand.Select"/> event.
	/// </summary>
	public class PimEventArgs : EventArgs
	{
		ItemType m_itemtype;
		int m_itemid;

		/// <summary>
		/// Creates the event data for an item.
		/// </summary>
		public PimEventArgs(ItemType itemType, int itemId)
		{
			m_itemtype = itemType;
			m_itemid = itemId;
		}

		/// <summary>
		/// Gets the type of the item.
		/// </summary>
		public ItemType ItemType
		{
			get { return m_itemtype; }
		}

		/// <summary>
		/// Gets the object identifier of the item.
		/// </summary>
		public int ItemId
		{
			get { return m_itemid; }
		}
	}
}
