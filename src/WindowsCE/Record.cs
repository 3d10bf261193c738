/*
 * Holds a database record as an object identifier plus an array of Property objects whose size is
 * fixed when the record is built. Reads go through the indexer or the nested enumerator, which
 * steps a position up from -1. Dispose walks that same enumerator to dispose each property, and
 * the finalizer calls Dispose.
 */
using System;
using System.Collections;

namespace InTheHand.WindowsCE
{
	/// <summary>
	/// Represents a database record as a fixed-size list of properties.
	/// </summary>
	internal class Record : IList, ICollection, IEnumerable, IDisposable
	{
		uint m_oid;
		Property[] m_props;

		/// <summary>
		/// Builds an empty record with oid 0 and no properties, so Count is 0 and Dispose has
		/// nothing to visit.
		/// </summary>
		public Record()
		{
			m_oid = 0;
			m_props = new Property[0];
		}

		/// <summary>
		/// Fills every slot with a new Property so the indexer and Dispose never meet a null; a
		/// size of 0 gives an empty record.
		/// </summary>
		public Record(uint oid, int size)
		{
			m_oid = oid;
			m_props = new Property[size];
			for (int i = 0; i < size; i++)
			{
				m_props[i] = new Property();
			}
		}

		~Record()
		{
			Dispose();
		}

		/// <summary>
		/// Gets the object identifier of the record.
		/// </summary>
		public uint Oid
		{
			get { return m_oid; }
		}

		#region IList

		public bool IsReadOnly
		{
			get { return false; }
		}
		/// <summary>
		/// Reads the array directly, so an index outside 0 to Count-1 throws.
		/// </summary>
		public Property this[int index]
		{
			get { return m_props[index]; }
		}
		object IList.this[int index]
		{
			get { return m_props[index]; }
			set { }
		}
		public void RemoveAt(int index) { }
		public void Insert(int index, object value) { }
		public void Remove(object value) { }
		public bool Contains(object value) { return false; }
		public void Clear() { }
		public int IndexOf(object value) { return -1; }
		public int Add(object value) { return 0; }
		public bool IsFixedSize
		{
			get { return true; }
		}

		#endregion
		#region ICollection

		public bool IsSynchronized
		{
			get { return false; }
		}
		public int Count
		{
			get { return m_props.Length; }
		}
		public void CopyTo(Array array, int index) { }
		public object SyncRoot
		{
			get { return this; }
		}

		#endregion
		#region IEnumerable

		public IEnumerator GetEnumerator()
		{
			return new RecordEnumerator(this);
		}

		#endregion

		/// <summary>
		/// Uses GetEnumerator, so it disposes properties in index order.
		/// </summary>
		public void Dispose()
		{
			foreach (Property property in this)
			{
				property.Dispose();
			}
		}

		private class RecordEnumerator : IEnumerator
		{
			Record m_record;
			int m_position;

			public RecordEnumerator(Record record)
			{
				m_record = record;
				m_position = -1;
			}
			public void Reset()
			{
				m_position = -1;
			}
			public object Current
			{
				get { return m_record[m_position]; }
			}
			/// <summary>
			/// Counts from -1, so the first call moves to 0; with Count 3 it returns true three
			/// times, then false once the position reaches 3.
			/// </summary>
			public bool MoveNext()
			{
				m_position++;
				if (m_position < m_record.Count)
					return true;
				else
					return false;
			}
		}
	}
}
