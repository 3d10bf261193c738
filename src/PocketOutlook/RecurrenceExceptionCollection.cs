using System;
using System.Collections;
using InTheHand.Runtime.InteropServices;

namespace  InTheHand.PocketOutlook
{
    /// <summary>
	/// Provides access to the exceptions for a recurring appointment.
	/// </summary>
	public sealed partial class RecurrenceExceptionCollection : ComObject, IList, ICollection, IEnumerable
	{
		OutlookApplication m_application;
		Appointment m_appointment;

		internal RecurrenceExceptionCollection(OutlookApplication application, Appointment appointment, IntPtr pIExceptions)
			:base(pIExceptions)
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
				mPointer = IntPtr.Zero;
				return;
			}

			// Pass up the chain
			base.Dispose (disposing);
		}

		#region Properties

		/// <summary>
		/// Returns the number of exceptions.
		/// </summary>
		public int Count
		{
			get
			{
				// Count is queried from the store on every call. CopyTo and the enumerator re-read
				// it on each step.
				return (int) PropertyGet(32, VarEnum.VT_I4);
			}
		}
		/// <summary>
		/// Returns the <see cref="OutlookApplication"/> object.
		/// </summary>
		public OutlookApplication Application
		{
			get{ return m_application; }
		}
		#endregion

		#region IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
		{
			return new RecurrenceExceptionEnumerator(this);
		}
		#endregion
		#region IList

		/// <summary>
		/// The collection reports read-only. The mutating IList members below do nothing and return
		/// defaults rather than throwing.
		/// </summary>
		bool IList.IsReadOnly
		{
            get { return true; }
		}
		object IList.this[Int32 index]
		{
			// The setter ignores its value.
			get { return this[index]; }
			set { }
		}
		void IList.RemoveAt(int index) { }
		void IList.Insert(int index, object value) { }
		void IList.Remove(object value) { }
		bool IList.Contains(object value) { return false; }
		void IList.Clear() { }
		int IList.IndexOf(object value) { return -1; }
		int IList.Add(object value) { return 0; }
		bool IList.IsFixedSize
		{
			get { return false; }
		}

		#endregion
		#region ICollection

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}
		void ICollection.CopyTo(Array array, int index)
		{
			// Element i goes to slot index + i. For example, with index 2 and Count 3 it fills
			// slots 2, 3 and 4. The array must already have that room.
			for (int i = 0; i < Count; i++)
				array.SetValue(this[i], i+index);
		}
		object ICollection.SyncRoot
		{
			get { return this; }
		}
		#endregion

		/// <summary>
		/// The enumerator holds the live collection, not a snapshot, so it sees whatever the store
		/// reports at each step.
		/// </summary>
		private sealed class RecurrenceExceptionEnumerator: IEnumerator
		{
            RecurrenceExceptionCollection m_Exceptions;

			int position;

			public RecurrenceExceptionEnumerator(RecurrenceExceptionCollection Exceptions)
			{
				this.m_Exceptions = Exceptions;
				// Position starts at -1, so Current is only valid after MoveNext has returned
				// true.
				position = -1;
			}
			public void Reset ()
			{
				position = -1;
			}
			public object Current
			{
				get { return m_Exceptions[position]; }
			}
			public bool MoveNext ()
			{
				position++;
				// Count is re-read here, so a change in the number of exceptions during
				// enumeration changes where it stops.
				if (position < m_Exceptions.Count)
					return true;
				else
					return false;
			}
		}
	}
}
