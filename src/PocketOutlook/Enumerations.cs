namespace InTheHand.PocketOutlook
{
	/// <summary>
	/// Identifies the default Outlook folders.
	/// </summary>
	public enum Folders : short
	{
		/// <summary>
		/// Calendar folder
		/// </summary>
		Calendar = 9,
		/// <summary>
		/// Contacts folder
		/// </summary>
		Contacts = 10,
		/// <summary>
		/// Tasks folder
		/// </summary>
		Tasks    = 13,
		/// <summary>
		/// Infrared folder
		/// </summary>
		Infrared = 102
	}
	/// <summary>
	/// Represents the importance of an item.
	/// </summary>
	public enum Importance
	{
		/// <summary>
		/// Low importance
		/// </summary>
		Low    = 0,
		/// <summary>
		/// Normal importance
		/// </summary>
		Normal = 1,
		/// <summary>
		/// High importance
		/// </summary>
		High   = 2
	}
	/// <summary>
	/// Identifies the type of an Outlook item.
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// Appointment
		/// </summary>
		Appointment = 1,
		/// <summary>
		/// Contact
		/// </summary>
		Contact     = 2,
		/// <summary>
		/// Task
		/// </summary>
		Task        = 3
	}
	/// <summary>
	/// Represents the method that handles a change to an item in the store.
	/// </summary>
	public delegate void PimEventHandler(object sender, PimEventArgs e);

	/// <summary>
	/// Database notification messages.
	/// </summary>
	internal enum CeDbNotifications : uint
	{
		/// <summary>
		/// Values must match the notification message numbers the system sends, so they must not be
		/// renumbered. 1028 and 1029 have no member here.
		/// </summary>
		Created         = 1025,
		DatabaseDeleted = 1026,
		RecordDeleted   = 1027,
		Changed         = 1030
	}
}
