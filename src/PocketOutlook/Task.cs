using System;
using InTheHand.Runtime.InteropServices;

namespace InTheHand.PocketOutlook
{
    /// <summary>
	/// Represents a Task in the Outlook Tasks folder.
	/// </summary>
	public sealed class Task : OutlookItem
	{
        /// <summary>
        /// The interface pointer passes by reference to the base item.
        /// </summary>
        internal Task(OutlookApplication application, ref IntPtr pITask )
			:base (application, ref pITask)
		{
		}

		#region Item Properties

		/// <summary>
		/// Gets or sets the subject of the Task.
		/// </summary>
		public string Subject
		{
			get
			{
				return (string) PropertyGet(40, VarEnum.VT_BSTR);
			}
			set
			{
				PropertySet(96, VarEnum.VT_BSTR, value);
			}
		}

		/// <summary>
		/// Gets or sets the Importance associated with the Task.
		/// </summary>
		public Importance Importance
		{
			get
			{
				Int32 val = (Int32) PropertyGet(60, VarEnum.VT_I4);
				return (Importance)val;
			}
			set
			{
				PropertySet(112, VarEnum.VT_I4, (int)value);
			}
		}

		/// <summary>
		/// Gets or sets whether a Task is complete.
		/// </summary>
		public bool Complete
		{
			get
			{
				Int32 val = (Int32) PropertyGet(64, VarEnum.VT_I4);
				return (val != 0);
			}
			set
			{
				PropertySet(116, VarEnum.VT_I4, value ? 1:0);
			}
		}

		/// <summary>
		/// Gets the date the Task was completed.
		/// </summary>
		public DateTime DateCompleted
		{
			get
			{
				// An incomplete Task returns MinValue without querying the completion date.
				if (Complete)
					return (DateTime) PropertyGet(56, VarEnum.VT_DATE);
                return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets or sets the date the Task was started.
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				return (DateTime) PropertyGet(48, VarEnum.VT_DATE);
			}
			set
			{
				PropertySet(104, VarEnum.VT_DATE, value);
			}
		}

		/// <summary>
		/// Gets or sets the date the Task is due.
		/// </summary>
		public DateTime DueDate
		{
			get
			{
				return (DateTime) PropertyGet(52, VarEnum.VT_DATE);
			}
			set
			{
				PropertySet(108, VarEnum.VT_DATE, value);
			}
		}

		/// <summary>
		/// Gets whether or not the Task is recurring.
		/// </summary>
		public bool IsRecurring
		{
			get
			{
				Int32 val = (Int32) PropertyGet(36, VarEnum.VT_I4);
				return (val != 0);
			}
		}

		/// <summary>
		/// Clears the RecurrencePattern property for the Task.
		/// </summary>
		public void ClearRecurrencePattern()
		{
			// The failure HRESULT is raised as an exception.
			int rHresult = Invoke(28);
			ComMarshal.ThrowExceptionForHR(rHresult);
		}

		/// <summary>
		/// Returns the RecurrencePattern for a Task.
		/// </summary>
		public RecurrencePattern RecurrencePattern
		{
			get
			{
				IntPtr rRecurrencePattern = (IntPtr) PropertyGet(32, VarEnum.VT_UNKNOWN);
				// Passing ItemType.Task makes the pattern's time, duration and Exceptions members
				// throw NotSupportedException.
				return new RecurrencePattern(Application, this, ItemType.Task, rRecurrencePattern);
			}
		}

		/// <summary>
		/// Gets or sets whether a Reminder has been set for the Task.
		/// </summary>
		public bool ReminderSet
		{
			get
			{
				Int32 val = (Int32) PropertyGet(80, VarEnum.VT_I4);
				return (val != 0);
			}
			set
			{
				PropertySet(132, VarEnum.VT_I4, value ? 1:0);
			}
		}

		/// <summary>
		/// Gets or sets the file path for the sound file associated with a reminder.
		/// </summary>
		/// <value>Records can be played as a reminder sound by using the following format: \Records\<i>rec_guid</i>
		/// where <i>rec_guid</i> is the ASCII representation of a guid e.g. {f366392e-c5de-4402-a459-833126857f42}</value>
		public string ReminderSoundFile
        {
			get
			{
				return (string) PropertyGet(84, VarEnum.VT_BSTR);
			}
			set
			{
				PropertySet(136, VarEnum.VT_BSTR, value);
			}
		}

		/// <summary>
		/// Gets or sets the time at which a Task reminder is scheduled to appear.
		/// </summary>
		public DateTime ReminderTime
		{
			get
			{
				return (DateTime) PropertyGet(88, VarEnum.VT_DATE);
			}
			set
			{
				PropertySet(140, VarEnum.VT_DATE, value);
			}
		}

		/// <summary>
		/// The ReminderOptions associated with a Task reminder.
		/// </summary>
		public ReminderOptions ReminderOptions
		{
			get
			{
				Int32 val = (Int32)PropertyGet(92, VarEnum.VT_I4);
				return (ReminderOptions) val;
			}
			set
			{
				PropertySet(144, VarEnum.VT_I4, (int)value);
			}
		}

		/// <summary>
		/// Gets or sets keywords attached to the Task.
		/// </summary>
		public override string Categories
		{
			get
			{
				return (string)PropertyGet(44, VarEnum.VT_BSTR);
			}
			set
			{
				PropertySet(100, VarEnum.VT_BSTR, value);
			}
		}
		/// <summary>
		/// Gets or sets the privacy setting for the Task.
		/// </summary>
		public Sensitivity Sensitivity
		{
			get
			{
				int val = (Int32)PropertyGet(68, VarEnum.VT_I4);
				return (Sensitivity)val;
			}
			set
			{
				PropertySet(120, VarEnum.VT_I4, (int)value);
			}
		}
		/// <summary>
		/// Gets or sets whether the Task is a Team Task
		/// </summary>
		public bool TeamTask
		{
			get
			{
				Int32 val = (Int32)PropertyGet(72, VarEnum.VT_I4);
				return (val != 0);
			}
			set
			{
				PropertySet(124, VarEnum.VT_I4, value?1:0);
			}
		}
		/// <summary>
		/// The main body text of the Task.
		/// </summary>
		public override string Body
		{
			get
			{
				return (string)PropertyGet(76, VarEnum.VT_BSTR);
			}
			set
			{
				PropertySet(128, VarEnum.VT_BSTR, value);
			}
		}
		/// <summary>
		/// Gets or sets a blob of bytes containing handwriting (<i>Ink</i>) to use in the body of the Task.
		/// </summary>
		public override byte[] BodyInk
		{
			get
			{
				// An 8-byte buffer is allocated for the store to fill. Its address goes out as a
				// 32-bit integer through the get call with ID 172.
				IntPtr ppData = ComMarshal.AllocHGlobal(8);
				PropertySet(172, VarEnum.VT_I4, ppData.ToInt32());
				CeBlob ceBlob = CeBlob.FromHLocal(ppData);
				ComMarshal.FreeHGlobal(ppData);
				// The data is taken from the blob, then the store's copy, which the caller owns, is
				// freed; the buffer is already freed by then.
				byte[] result = ceBlob.Data;
				ComMarshal.FreeHGlobal(ceBlob.lpByte);
				ceBlob.Dispose();
				return result;

			}
			set
			{
                // The bytes are copied into local memory for the call. Both copies are freed right
                // after, so the store must have taken its copy by the time PropertySet returns.
                CeBlob ceBlob = new CeBlob(value);
				IntPtr pBytes = ceBlob.ToHLocal();
				PropertySet(176, VarEnum.VT_UNKNOWN, pBytes);
                ceBlob.Dispose();
				ComMarshal.FreeHGlobal(pBytes);
			}
		}
		/// <summary>
		/// Gets the object identifier for the Task.
		/// </summary>
		public override int Oid
		{
			get
			{
				return (int) PropertyGet(168, VarEnum.VT_I4);
			}
		}

		#endregion

		#region Item Methods

		/// <summary>
		/// Saves the Task to the Outlook Tasks folder.
		/// </summary>
		public override void Save()
		{
			// Invoke the method
			int rHresult = Invoke(148);
			ComMarshal.ThrowExceptionForHR(rHresult);
		}
		/// <summary>
		/// Deletes the Task from its parent folder.
		/// </summary>
		public override void Delete()
		{
			int rHresult = Invoke(152);
			ComMarshal.ThrowExceptionForHR(rHresult);
		}
		/// <summary>
		/// Sets a single occurrence of a recurring Task to be skipped.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown when attempting to set SkipRecurrence on non-recurring Task.</exception>
		public void SkipRecurrence()
		{
			// Non-recurring Tasks are rejected here and never reach the store.
			if (IsRecurring)
			{
				int rHresult = Invoke(156);
				ComMarshal.ThrowExceptionForHR(rHresult);
			}
			else
				throw new InvalidOperationException("Cannot skip Recurrence on non Recurring item");
		}
		/// <summary>
		/// Returns a copy of the Task.
		/// </summary>
		public override OutlookItem Copy()
		{
			// Each call returns a new Task wrapper around the copied item.
			IntPtr rpITask = (IntPtr) PropertyGet(160, VarEnum.VT_UNKNOWN);
			return new Task(Application, ref rpITask);
		}
		/// <summary>
		/// Displays the Task to the user by bringing it to the foreground.
		/// </summary>
		public override void Display()
		{
			int rHresult = Invoke(164);
			ComMarshal.ThrowExceptionForHR(rHresult);
		}
		#endregion

		/// <summary>
		/// Returns the Task subject.
		/// </summary>
		public override string ToString()
		{
			// Returns whatever Subject holds, which may be null.
			return Subject;
		}
	}
}
