using System;
using InTheHand.Runtime.InteropServices;


namespace InTheHand.PocketOutlook
{
    /// <summary>
	/// Represents the type of recurrence pattern used for recurring Appointments and Tasks.
	/// </summary>
	public enum RecurrenceType
	{
        /// <summary>
        /// The Appointment or Task occurs any day every n days.
        /// </summary>
        Daily = 0,
        /// <summary>
        /// The Appointment or Task occurs on one or more specified days of the week every n weeks.
        /// </summary>
        Weekly = 1,
        /// <summary>
        /// The Appointment or Task occurs the n-th day of the month every n months.
        /// </summary>
        Monthly = 2,
        /// <summary>
        /// The Appointment or Task occurs the n-th <i>weekday</i> of every nth month.
        /// </summary>
        MonthNth = 3,
        /// <summary>
        /// The Appointment or Task occurs every n-th year.
        /// </summary>
        Yearly = 5,
        /// <summary>
        /// The Appointment or Task occurs on the n-th <i>weekday</i> of a certain month every year.
        /// </summary>
        YearNth = 6
	}
	/// <summary>
	/// Represents the days of the week on which a RecurrencePattern occurs.
	/// </summary>
	/// <remarks>This enum is appropriate for use with <see cref="RecurrencePattern.DayOfWeekMask"/>, which allows multiple flags to be combined using the Or operator.</remarks>
	[Flags]
	public enum DaysOfWeek
	{
        /// <summary>
        /// Sunday
        /// </summary>
        Sunday    = 0x00000001,
        /// <summary>
        /// Monday
        /// </summary>
        Monday    = 0x00000002,
        /// <summary>
        /// Tuesday
        /// </summary>
        Tuesday   = 0x00000004,
        /// <summary>
        /// Wednesday
        /// </summary>
        Wednesday = 0x00000008,
        /// <summary>
        /// Thursday
        /// </summary>
        Thursday  = 0x00000010,
        /// <summary>
        /// Friday
        /// </summary>
        Friday    = 0x00000020,
        /// <summary>
        /// Saturday
        /// </summary>
        Saturday  = 0x00000040
	}
	/// <summary>
	/// Represents which reminder options are available when the user is notified of a reminder.
	/// </summary>
	/// <remarks>This enum is appropriate for use with the <see cref="Appointment.ReminderOptions"/> and <see cref="Task.ReminderOptions"/> properties, which allow multiple flags to be combined using the Or operator.</remarks>
	[Flags]
	public enum ReminderOptions
	{
        /// <summary>
        /// Enables Led notification of a reminder
        /// </summary>
        Led     = 0x00000001,
        /// <summary>
        /// Enables Vibration notification of a reminder
        /// </summary>
        Vibrate = 0x00000002,
        /// <summary>
        /// Enables visual notification of a reminder
        /// </summary>
        Dialog  = 0x00000004,
        /// <summary>
        /// Enables Sound notification of a reminder
        /// </summary>
        Sound   = 0x00000008,
        /// <summary>
        /// Enables repeating sound notification of a reminder
        /// </summary>
        Repeat  = 0x00000010
	}
	/// <summary>
	/// Represents the busy status of a Calendar Appointment.
	/// </summary>
	public enum BusyStatus
	{
        /// <summary>
        /// Free
        /// </summary>
        Free,
        /// <summary>
        /// Tentative
        /// </summary>
        Tentative,
        /// <summary>
        /// Busy
        /// </summary>
        Busy,
        /// <summary>
        /// Out of Office
        /// </summary>
        OutOfOffice
	}
	/// <summary>
	/// Determines whether or not a Calendar Appointment is a private Appointment.
	/// </summary>
	public enum Sensitivity
	{
        /// <summary>
        /// Normal Appointment
        /// </summary>
        Normal  = 0,
        /// <summary>
        /// Private Appointment
        /// </summary>
        Private = 2
	}
	/// <summary>
	/// Determines whether or not a Calendar Appointment is a meeting.
	/// </summary>
	public enum MeetingStatus
	{
        /// <summary>
        /// Not a meeting
        /// </summary>
        NonMeeting = 0,
        /// <summary>
        /// Is a meeting
        /// </summary>
        Meeting    = 1
	}
	/// <summary>
	/// Represents the appointment recurrence pattern.
	/// </summary>
	public sealed class RecurrencePattern : ComObject
	{
		/// <summary>
		/// The item is cast to Appointment when Exceptions is read, so an Appointment-type pattern
		/// must be built with an Appointment here.
		/// </summary>
		OutlookApplication m_application;
		OutlookItem m_item;
		ItemType m_itemtype;

        /// <summary>
        /// The base class takes the interface pointer. The item type decides which members throw
        /// NotSupportedException.
        /// </summary>
        internal RecurrencePattern(OutlookApplication application, OutlookItem theItem, ItemType theItemType, IntPtr pIRecurrencePattern)
			:base(pIRecurrencePattern)
		{
			m_application = application;
			m_item = theItem;
			m_itemtype = theItemType;
		}

		/// <summary>
		/// Override of ComObject Dispose to ensure correct cleanup.
		/// </summary>
		/// <param name="disposing">
		/// Indicates whether we are disposing (true) or being disposed (false)
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// The application is captured before the fields are cleared, because the connection
			// check below still needs it after a disposing call.
			OutlookApplication application = m_application;

			// Disconnect from other objects
			if (disposing)
			{
				m_application = null;
				m_item = null;
			}

			// Bail if we are no longer connected to Outlook
			if (application != null && application.IsDisposed)
			{
				// Zeroing the pointer before returning skips base cleanup. The interface is not
				// released through an application that is already disposed.
				mPointer = IntPtr.Zero;
				return;
			}

			// Pass up the chain
			base.Dispose (disposing);
		}

        /// <summary>
        /// Gets or sets the type of recurring pattern applied to the Appointment or Task
        /// </summary>
        public RecurrenceType RecurrenceType
        {
            get
            {
                // Get and put use separate dispatch IDs, with each put 52 above its get: get 28,
                // put 80; get 76, put 128.
                Int32 val = (Int32) PropertyGet(28, VarEnum.VT_I4);
                return (RecurrenceType)val;
            }
            set
            {
                // Interval, DayOfWeekMask, DayOfMonth, Instance and MonthOfYear check this value
                // on every access, so set RecurrenceType before them.
                PropertySet(80, VarEnum.VT_I4, (int)value);
            }
        }
        /// <summary>
        /// Gets or sets the date this Appointment or Task begins on.
        /// </summary>
        public DateTime PatternStartDate
        {
            get
            {
                return (DateTime)PropertyGet(32, VarEnum.VT_DATE);
            }
            set
            {
                PropertySet(84, VarEnum.VT_DATE, value);
            }
        }
        /// <summary>
        /// Gets or sets the starting time of each occurrence.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when attempting to set StartTime property for Task. (StartTime only available for Appointment)</exception>
        public DateTime StartTime
        {
            get
            {
                // Tasks carry only dates, so start and end times throw for them in both
                // directions.
                if (m_itemtype == ItemType.Appointment)
                    return (DateTime)PropertyGet(36, VarEnum.VT_DATE);
                throw new NotSupportedException("StartTime property only supported for recurring Appointments.");
            }
            set
            {
                if (m_itemtype == ItemType.Appointment)
                    PropertySet(88, VarEnum.VT_DATE, value);
                else
                    throw new NotSupportedException("StartTime property only supported for recurring Appointments.");
            }
        }
        /// <summary>
        /// Gets or sets the ending time of each occurrence.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when attempting to set EndTime property for Task. (EndTime only available for Appointment)</exception>
        public DateTime EndTime
        {
            get
            {
                if (m_itemtype == ItemType.Appointment)
                    return (DateTime)PropertyGet(40, VarEnum.VT_DATE);
                throw new NotSupportedException("EndTime property only supported for recurring Appointments.");
            }
            set
            {
                if (m_itemtype == ItemType.Appointment)
                    PropertySet(92, VarEnum.VT_DATE, value);
                else
                    throw new NotSupportedException("EndTime property only supported for recurring Appointments.");
            }
        }
        /// <summary>
        /// Gets or sets the date on which this recurring Appointment ends.
        /// </summary>
        /// <remarks>If this recurring Appointment contains no end date, this property returns <see cref="DateTime.MinValue"/>. 
        /// The <seealso cref="NoEndDate"/> property identifies if the Appointment is set to never end or end only after a certain number 
        /// of occurrences.</remarks>
        public DateTime PatternEndDate
        {
            get
            {
                // When NoEndDate is true this returns MinValue without querying the store. Each
                // read therefore costs two property calls.
                if (!NoEndDate)
                    return (DateTime)PropertyGet(44, VarEnum.VT_DATE);
                return DateTime.MinValue;
            }
            set
            {
                // The setter does not look at NoEndDate.
                PropertySet(96, VarEnum.VT_DATE, value);
            }
        }
        /// <summary>
        /// Gets or sets whether the recurring Appointment will run until deleted by the user.
        /// </summary>
        public bool NoEndDate
        {
            get
            {
                Int32 val = (Int32) PropertyGet(48, VarEnum.VT_I4);
                // Any nonzero value from the store counts as true.
                return (val != 0);
            }
            set
            {
                PropertySet(100, VarEnum.VT_I4, value ? 1 : 0);
            }
        }
        /// <summary>
        /// Gets or sets the number of occurrences for a recurring Appointment.
        /// </summary>
        public int Occurrences
        {
            get
            {
                // When NoEndDate is true the count is not read and a NotFiniteNumberException is
                // thrown. The setter has no such guard.
                if (!NoEndDate)
                    return (int) PropertyGet(52, VarEnum.VT_I4);
                throw new NotFiniteNumberException("Occurences property is invalid when NoEndDate property is True");
            }
            set
            {
                PropertySet(104, VarEnum.VT_I4, value);
            }
        }
        /// <summary>
        /// The amount of time between occurences.
        /// </summary>
        /// <remarks>The Exceptions to interval differ depending on the <see cref="RecurrenceType"/>:
        /// Interval is invalid if <see cref="RecurrenceType"/> is set to Yearly or YearNth.  
        /// If RecurrenceType is Daily, interval specifies the quantity of days between occurrences.  
        /// If RecurrenceType is Weekly, interval specifies the number of weeks.  
        /// If RecurrenceType is Monthly or MonthNth, interval specifies the number of months between occurrences.</remarks>
        public int Interval
        {
            get
            {
                // RecurrenceType is fetched from the store for each comparison, so one Interval
                // read can make up to three calls.
                if (this.RecurrenceType== RecurrenceType.Yearly || this.RecurrenceType == RecurrenceType.YearNth)
                    throw new NotSupportedException("Interval property only valid for Daily, Weekly, Monthly and MonthNth Recurrence Types.");
                return (int) PropertyGet(56, VarEnum.VT_I4);
            }
            set
            {
                if (this.RecurrenceType==RecurrenceType.Yearly || this.RecurrenceType == RecurrenceType.YearNth)
                    throw new NotSupportedException("Interval property only valid for Daily, Weekly, Monthly and MonthNth Recurrence Types.");
                PropertySet(108, VarEnum.VT_I4, value);
            }
        }
        /// <summary>
        /// Determines which days of the week in a weekly recurrence occur.
        /// </summary>
        /// <remarks>This property is valid only if <see cref="RecurrenceType"/> is set to Weekly, MonthNth or YearNth. </remarks>
        public DaysOfWeek DayOfWeekMask
        {
            get
            {
                // Only Weekly, MonthNth and YearNth carry a day mask. Daily, Monthly and Yearly
                // throw.
                if (this.RecurrenceType == RecurrenceType.Weekly || this.RecurrenceType == RecurrenceType.MonthNth || this.RecurrenceType == RecurrenceType.YearNth)
                {
                    Int32 val = (Int32) PropertyGet(60, VarEnum.VT_I4);
                    return (DaysOfWeek)val;
                }
                throw new NotSupportedException("DayOfWeekMask property only valid for Weekly, MonthNth and YearNth Recurrence Types.");
            }
            set
            {
                if (this.RecurrenceType == RecurrenceType.Weekly || this.RecurrenceType == RecurrenceType.MonthNth || this.RecurrenceType == RecurrenceType.YearNth)
                    PropertySet(112, VarEnum.VT_I4, (int)value);
                else
                    throw new NotSupportedException("DayOfWeekMask property only valid for Weekly, MonthNth and YearNth Recurrence Types.");
            }
        }
        /// <summary>
        /// Gets or sets the day of the month on which a monthly occurrence takes place.
        /// </summary>
        /// <remarks>This property is valid only for the Monthly and Yearly RecurrenceTypes.
        /// For monthly events, this allows the user to specify a date within an interval of months. 
        /// For example, if Interval = 6 and DayOfMonth = 10, this event would occur on the 10th of every 6th month.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the value is not between 1 and 31 inclusive.</exception>
        /// <exception cref="NotSupportedException">Thrown when RecurrenceType is not Monthly or Yearly.</exception>
        public int DayOfMonth
        {
            get
            {
                if (this.RecurrenceType == RecurrenceType.Monthly || this.RecurrenceType == RecurrenceType.Yearly)
                    return (int) PropertyGet(64, VarEnum.VT_I4);
                throw new NotSupportedException("DayOfMonth property only valid for Monthly and Yearly Recurrence Types.");
            }
            set
            {
                if (this.RecurrenceType == RecurrenceType.Monthly || this.RecurrenceType == RecurrenceType.Yearly)
                {
                    // Only the 1 to 31 range is checked, not the length of any month. Out-of-range
                    // values throw before anything is written.
                    if (value < 1 | value > 31)
                        throw new ArgumentOutOfRangeException("Day of Month must be between 1 and 31 inclusive");
                    PropertySet(116, VarEnum.VT_I4, value);
                }
                else
                    throw new NotSupportedException("DayOfMonth property only valid for Monthly and Yearly Recurrence Types.");
            }
        }
        /// <summary>
        /// When the RecurrenceType is MonthNth, this is used to determine which instance in the month to recur on.
        /// </summary>
        /// <remarks>For example, if the RecurrenceType = MonthNth, DayOfWeekMask = Saturday, and Instance = 1, the event would 
        /// occur on the first Saturday of the month.  Exceptions: This property cannot be read unless the RecurrenceType is MonthNth or YearNth</remarks>
        public int Instance
        {
            get
            {
                if (this.RecurrenceType == RecurrenceType.MonthNth || this.RecurrenceType == RecurrenceType.YearNth)
                    return (int) PropertyGet(68, VarEnum.VT_I4);
                throw new NotSupportedException("Instance property only valid for MonthNth and YearNth Recurrence Types.");
            }
            set
            {
                PropertySet(120, VarEnum.VT_I4, value);
            }
        }
        /// <summary>
        /// Gets or sets the duration in minutes of the recurring Appointment
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when attempting to get the Duration of a Task.  
        /// Duration property only exists for Appointments</exception>
        public TimeSpan Duration
        {
            get
            {
                if (m_itemtype == ItemType.Appointment)
                {
                    // The store holds whole minutes. For example, 90 becomes a TimeSpan of 1:30.
                    int val = (int) PropertyGet(72, VarEnum.VT_I4);
                    return TimeSpan.FromMinutes(val);
                }
                throw new NotSupportedException("Duration property only supported for recurring Appointments.");
            }
            set
            {
                if (m_itemtype == ItemType.Appointment)
                {
                    // 31 days (44640 minutes) or more is rejected. The cast drops fractional
                    // minutes, so 90.5 minutes is stored as 90.
                    if (value.TotalDays < 31)
                        PropertySet(124, VarEnum.VT_I4, (int)value.TotalMinutes);
                    else
                        throw new ArgumentOutOfRangeException("Duration property must be less than 31 days.");
                }
                else
                    throw new NotSupportedException("Duration property only supported for recurring Appointments.");
            }
        }
        /// <summary>
        /// The month of the year an Appointment occurs in.
        /// </summary>
        /// <remarks>Valid only when <see cref="RecurrenceType"/> is Yearly of YearNth; otherwise this is an exception.</remarks>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when attempting to set value less that 1 or greater than 12.</exception>
        /// <exception cref="NotSupportedException">Thrown when attempting to get or set MonthOfYear if RecurrenceType is not Yearly or YearNth.</exception>
        public int MonthOfYear
        {
            get
            {
                // Only Yearly and YearNth carry a month, and the setter accepts only 1 to 12.
                if (this.RecurrenceType == RecurrenceType.Yearly || this.RecurrenceType == RecurrenceType.YearNth)
                    return (int) PropertyGet(76, VarEnum.VT_I4);
                throw new NotSupportedException("MonthOfYear property only valid for Yearly and YearNth Recurrence Types.");
            }
            set
            {
                if (this.RecurrenceType == RecurrenceType.Yearly || this.RecurrenceType == RecurrenceType.YearNth)
                {
                    if (value < 1 | value > 12)
                        throw new ArgumentOutOfRangeException("MonthOfYear value must be between 1 and 12 inclusive.");
                    PropertySet(128, VarEnum.VT_I4, value);
                }
                else
                    throw new NotSupportedException("MonthOfYear property only valid for Yearly and YearNth Recurrence Types.");
            }
        }
        /// <summary>
        /// The one or more exceptions to this recurring Appointment.
        /// </summary>
        /// <remarks>This property is applies only to Appointments, and returns an exception if the item is a Task.</remarks>
        /// <exception cref="NotSupportedException">Thrown when attempting to get the Exceptions Collection for a Task.  
        /// Exceptions property only exists for Appointments.</exception>
        public RecurrenceExceptionCollection Exceptions
        {
            get
            {
                if (m_itemtype == ItemType.Appointment)
                {
                    // Each read wraps the returned interface in a new collection object. The item
                    // is cast to Appointment, which holds because only Appointment patterns reach
                    // here.
                    IntPtr rExceptions = (IntPtr) PropertyGet(132, VarEnum.VT_UNKNOWN);
                    return new RecurrenceExceptionCollection( m_application, (Appointment)m_item, rExceptions);
                }
                else
                    throw new NotSupportedException("Exceptions property supported only for recurring Appointments.");
            }
        }
	}
	/// <summary>
	/// Represents an Appointment in the Outlook Calendar folder.
	/// </summary>
	public sealed class Appointment : OutlookItem
	{
		internal Appointment(OutlookApplication application, ref IntPtr pIAppointment)
			:base (application, ref pIAppointment)
		{
		}

		/// <summary>
		/// Returns the RecurrencePattern for the Appointment.
		/// </summary>
		public RecurrencePattern RecurrencePattern
		{
			get
			{
				IntPtr rRecurrencePattern = (IntPtr) PropertyGet(32, VarEnum.VT_UNKNOWN);
				return new RecurrencePattern(Application, this, ItemType.Appointment, rRecurrencePattern);
			}
		}

		/// <summary>
		/// Gets or sets keywords attached to the Appointment.
		/// </summary>
		public override string Categories
		{
			get
			{
				return (string)PropertyGet(48, VarEnum.VT_BSTR);
			}
			set
			{
				PropertySet(104, VarEnum.VT_BSTR, value);
			}
		}
		/// <summary>
		/// The main body text of the Appointment.
		/// </summary>
		public override string Body
		{
			get
			{
				return (string)PropertyGet(92, VarEnum.VT_BSTR);
			}
			set
			{
				PropertySet(148, VarEnum.VT_BSTR, value);
			}
		}
		/// <summary>
		/// Gets or sets a blob of bytes containing handwriting (<i>Ink</i>) to use in the body of the Appointment.
		/// </summary>
		public override byte[] BodyInk
		{
			get
			{
				// The store fills the 8-byte buffer, whose address goes out as a 32-bit integer.
				IntPtr ppData = ComMarshal.AllocHGlobal(8);
				PropertySet(188, VarEnum.VT_I4, ppData.ToInt32());
				CeBlob ceBlob = CeBlob.FromHLocal(ppData);
				ComMarshal.FreeHGlobal(ppData);
				byte[] result = ceBlob.Data;
				// The store's copy is the caller's to free.
				ComMarshal.FreeHGlobal(ceBlob.lpByte);
				ceBlob.Dispose();
				return result;
			}
			set
			{
				CeBlob ceBlob = new CeBlob(value);
				IntPtr pBytes = ceBlob.ToHLocal();
				PropertySet(192, VarEnum.VT_UNKNOWN, pBytes);
				ceBlob.Dispose();
				ComMarshal.FreeHGlobal(pBytes);
			}
		}
		/// <summary>
		/// Gets the object identifier for the Appointment.
		/// </summary>
		public override int Oid
		{
			get
			{
				return (int) PropertyGet(184, VarEnum.VT_I4);
			}
		}
		/// <summary>
		/// Saves the Appointment to the Outlook Calendar folder.
		/// </summary>
		public override void Save()
		{
			ComMarshal.ThrowExceptionForHR(Invoke(152));
		}
		/// <summary>
		/// Deletes the Appointment from its parent folder.
		/// </summary>
		public override void Delete()
		{
			ComMarshal.ThrowExceptionForHR(Invoke(160));
		}
		/// <summary>
		/// Returns a copy of the Appointment.
		/// </summary>
		public override OutlookItem Copy()
		{
			IntPtr rpIAppointment = (IntPtr) PropertyGet(168, VarEnum.VT_UNKNOWN);
			return new Appointment(Application, ref rpIAppointment);
		}
		/// <summary>
		/// Displays the Appointment to the user by bringing it to the foreground.
		/// </summary>
		public override void Display()
		{
			ComMarshal.ThrowExceptionForHR(Invoke(172));
		}
	}
}
