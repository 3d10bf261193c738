using System;
using InTheHand.Runtime.InteropServices;

namespace  InTheHand.PocketOutlook
{
    /// <summary>
	/// Represents an exception to a recurring appointment.
	/// </summary>
	public sealed class RecurrenceException: ComObject
	{
		Appointment m_appointment;
		OutlookApplication m_application;

        internal RecurrenceException(OutlookApplication application, Appointment appointment, IntPtr pIException)
			:base(pIException)
		{
			m_application = application;
			m_appointment = appointment;
		}

		/// <summary>
		/// Override of ComObject Dispose to ensure correct cleanup.
		/// </summary>
		/// <param name="disposing">
		/// Indicates whether we are disposing (true) or being disposed (false)
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// The application is captured before the fields are cleared so the connection check
			// below still works after a disposing call.
			OutlookApplication application = m_application;

			// Disconnect from other objects
			if (disposing)
			{
				m_appointment = null;
				m_application = null;
			}

			// Bail if we are no longer connected to Outlook
			if (application != null && application.IsDisposed)
			{
				// The pointer is dropped without base cleanup once the application is disposed.
				mPointer = IntPtr.Zero;
				return;
			}

			// Pass up the chain
			base.Dispose (disposing);
		}

		/// <summary>
		/// Gets the underlying <see cref="Appointment"/> object represented by this RecurrenceException.
		/// </summary>
		public Appointment AppointmentItem
		{
			get
			{
				// Every read creates a new Appointment wrapper around the returned dispatch
				// pointer.
				IntPtr pAppointment = (IntPtr) PropertyGet(28, VarEnum.VT_DISPATCH);
				return new Appointment(m_application, ref pAppointment);
			}
		}
		/// <summary>
		/// Gets the date/time of the recurring item scheduled to occur that this exception replaces.
		/// </summary>
		public DateTime OriginalDate
		{
			get
			{
				return (DateTime) PropertyGet(32, VarEnum.VT_DATE);
			}
		}
		/// <summary>
		/// Gets a value indicating whether this RecurrenceException replaces a specific occurrence to delete that occurrence.
		/// </summary>
		public bool Deleted
		{
			get
			{
				int val = (int) PropertyGet(36, VarEnum.VT_I4);
				// Any nonzero value from the store means the occurrence was deleted.
				return (val != 0);
			}
		}
        /// <summary>
        /// Returns the <see cref="OutlookApplication"/> object.
        /// </summary>
        public OutlookApplication Application
        {
            // Returns null after a disposing call has cleared the field.
            get { return m_application; }
        }

	}
}
