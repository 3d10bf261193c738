using System;
using System.Runtime.InteropServices;

namespace InTheHand.WindowsCE
{
	/// <summary>
	/// Represents a database volume.
	/// </summary>
	internal class Volume : IDisposable
	{
		private const uint MaxPath = 260;
		private const uint OpenExisting = 3;

		CeGuid m_guid;
		bool m_open = false;

		[DllImport("coredll.dll", EntryPoint = "CeMountDBVol")]
		private static extern bool CeMountDBVol(CeGuid pceguid, string path, uint flags);

		[DllImport("coredll.dll", EntryPoint = "CeUnmountDBVol")]
		private static extern bool CeUnmountDBVol(CeGuid pceguid);

		public Volume()
		{
			m_guid = CeGuid.Invalid;
		}

		/// <summary>
		/// Gets the identifier of the volume.
		/// </summary>
		public CeGuid GUID
		{
			get { return m_guid; }
		}

		internal void Open(string filename)
		{
			// The volume is marked open only if the mount succeeds. A repeated call on an open
			// volume does nothing.
			if (!m_open && CeMountDBVol(m_guid, filename, OpenExisting))
			{
				m_open = true;
			}
		}

		/// <summary>
		/// Opens the system volume.
		/// </summary>
		public void Open()
		{
			if (!m_open)
			{
				// The system volume needs no mount call and is only marked open.
				m_guid = CeGuid.System;
				m_open = true;
			}
		}

		/// <summary>
		/// Gets whether the volume is open.
		/// </summary>
		public bool IsOpen
		{
			get { return m_open; }
		}

		/// <summary>
		/// Unmounts the volume unless it is the system volume.
		/// </summary>
		public void Close()
		{
			// The system volume is never unmounted, so after Open() the volume still reports
			// IsOpen as true after Close.
			if (m_open && !m_guid.IsSystem)
			{
				CeUnmountDBVol(m_guid);
				m_open = false;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The finalizer path runs Close as well, so a mounted volume is unmounted even without
			// an explicit Dispose.
			Close();
		}

		~Volume()
		{
			Dispose(false);
		}
	}
}
