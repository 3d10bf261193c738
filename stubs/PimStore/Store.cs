// Stand-in for the device's Pocket Outlook object store. It serves IPOutlookApp, ITask, IAppointment,
// IRecurrencePattern, IExceptions and IException at the byte offsets that the library calls: each
// object is a native block whose first word points at a vtable of these methods. It keeps each value
// as it was put and gives it back.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PimStore
{
	/// <summary>
	/// The object store, registered with the ole32 stand-in as the class CLSID_Application.
	/// </summary>
	public static class Store
	{
		const int S_OK = 0;
		const int E_FAIL = unchecked((int)0x80004005);
		const int E_INVALIDARG = unchecked((int)0x80070057);

		delegate int Method(IntPtr self);
		delegate int IntMethod(IntPtr self, int value);
		delegate int DoubleMethod(IntPtr self, double value);
		delegate int PointerMethod(IntPtr self, IntPtr value);
		delegate int IndexedMethod(IntPtr self, int index, IntPtr pValue);
		delegate int CreateInstanceMethod(IntPtr self, IntPtr outer, IntPtr riid, IntPtr ppv);

		[DllImport("ole32.dll", EntryPoint = "CoRegisterClassObject")]
		static extern int CoRegisterClassObject(ref Guid rclsid, IntPtr pUnk, int dwClsContext, int flags, out int lpdwRegister);

		[DllImport("coredll.dll", EntryPoint = "LocalAlloc")]
		static extern IntPtr LocalAlloc(int uFlags, int uBytes);

		/// <summary>
		/// One object of the store; which interface it serves is told by its vtable.
		/// </summary>
		class StoreObject
		{
			public IntPtr Block;
			public int References;
			public int Oid;
			// An item's recurrence pattern, or the pattern whose exceptions an IExceptions reads.
			public StoreObject Pattern;
			public List<StoreObject> Exceptions = new List<StoreObject>();
			// The values put, by the offset of their get.
			public Dictionary<int, object> Values = new Dictionary<int, object>();
		}

		static readonly object s_sync = new object();
		static readonly List<Delegate> s_alive = new List<Delegate>();
		static readonly Dictionary<IntPtr, StoreObject> s_objects = new Dictionary<IntPtr, StoreObject>();
		static readonly Dictionary<int, StoreObject> s_saved = new Dictionary<int, StoreObject>();
		static int s_lastOid = 0;
		static bool s_registered = false;

		static readonly IntPtr s_application = ApplicationVtable();
		static readonly IntPtr s_task = TaskVtable();
		static readonly IntPtr s_appointment = AppointmentVtable();
		static readonly IntPtr s_pattern = PatternVtable();
		static readonly IntPtr s_exceptions = ExceptionsVtable();
		static readonly IntPtr s_exception = ExceptionVtable();

		/// <summary>
		/// Gets the Oid of the item that was last displayed.
		/// </summary>
		public static int Displayed { get; private set; }

		/// <summary>
		/// Registers the store's class factory with ole32, once a process.
		/// </summary>
		public static void Register()
		{
			lock (s_sync)
			{
				if (s_registered)
					return;
				Dictionary<int, Delegate> slots = Slots();
				slots[12] = (CreateInstanceMethod)CreateInstance;
				StoreObject factory = New(Vtable(slots));
				Guid clsid = new Guid("05058F23-20BE-11d2-8F18-0000F87A4335");
				int cookie;
				Marshal.ThrowExceptionForHR(CoRegisterClassObject(ref clsid, factory.Block, 1, 0, out cookie));
				s_registered = true;
			}
		}

		/// <summary>
		/// Adds an exception to a saved appointment's pattern, as when a user moves or deletes one
		/// occurrence on the device. Its AppointmentItem is a copy of the appointment.
		/// </summary>
		public static void AddException(int appointmentOid, DateTime originalDate, bool deleted)
		{
			lock (s_sync)
			{
				StoreObject appointment = s_saved[appointmentOid];
				StoreObject exception = New(s_exception);
				exception.Values[28] = CopyOf(appointment);
				exception.Values[32] = originalDate.ToOADate();
				exception.Values[36] = deleted ? 1 : 0;
				PatternOf(appointment).Exceptions.Add(exception);
			}
		}

		#region Vtables

		static Dictionary<int, Delegate> Slots()
		{
			Dictionary<int, Delegate> slots = new Dictionary<int, Delegate>();
			slots[8] = (Method)Release;
			return slots;
		}

		static IntPtr Vtable(Dictionary<int, Delegate> slots)
		{
			int count = 0;
			foreach (int offset in slots.Keys)
				count = Math.Max(count, offset / 4 + 1);
			IntPtr vtable = Marshal.AllocHGlobal(count * IntPtr.Size);
			for (int slot = 0; slot < count; slot++)
			{
				Delegate method;
				Marshal.WriteIntPtr(vtable, slot * IntPtr.Size, slots.TryGetValue(slot * 4, out method) ? Marshal.GetFunctionPointerForDelegate(method) : IntPtr.Zero);
			}
			s_alive.AddRange(slots.Values);
			return vtable;
		}

		/// <summary>
		/// Pairs of get and put, one for each type letter (s BSTR, d DATE, i I4), the gets from offset
		/// get on and the puts from offset put on.
		/// </summary>
		static void Properties(Dictionary<int, Delegate> slots, int get, int put, string types)
		{
			for (int i = 0; i < types.Length; i++)
			{
				int key = get + 4 * i;
				slots[key] = Getter(key);
				if (types[i] == 's')
					slots[put + 4 * i] = (PointerMethod)((self, bstr) => Set(self, key, bstr == IntPtr.Zero ? null : Marshal.PtrToStringBSTR(bstr)));
				else if (types[i] == 'd')
					slots[put + 4 * i] = (DoubleMethod)((self, date) => Set(self, key, date));
				else
					slots[put + 4 * i] = (IntMethod)((self, value) => Set(self, key, value));
			}
		}

		static Delegate Getter(int key)
		{
			return (PointerMethod)((self, pValue) => Get(self, pValue, key));
		}

		static IntPtr ApplicationVtable()
		{
			Dictionary<int, Delegate> slots = Slots();
			slots[28] = (IntMethod)((self, hwnd) => S_OK);
			slots[32] = (Method)(self => S_OK);
			slots[44] = (IndexedMethod)CreateItem;
			return Vtable(slots);
		}

		static IntPtr TaskVtable()
		{
			Dictionary<int, Delegate> slots = Slots();
			slots[28] = (Method)ClearRecurrencePattern;
			slots[32] = (PointerMethod)GetRecurrencePattern;
			slots[36] = (PointerMethod)IsRecurring;
			Properties(slots, 40, 96, "ssdd");
			slots[56] = Getter(56);
			Properties(slots, 60, 112, "iiiisisdi");
			slots[116] = (IntMethod)PutComplete;
			slots[148] = (Method)Save;
			slots[152] = (Method)Delete;
			slots[156] = (Method)SkipRecurrence;
			slots[160] = (PointerMethod)Copy;
			slots[164] = (Method)Display;
			slots[168] = (PointerMethod)GetOid;
			slots[172] = (IntMethod)((self, pBlob) => GetInk(self, new IntPtr(pBlob), 172));
			slots[176] = (PointerMethod)((self, pBlob) => PutInk(self, pBlob, 172));
			return Vtable(slots);
		}

		static IntPtr AppointmentVtable()
		{
			Dictionary<int, Delegate> slots = Slots();
			slots[32] = (PointerMethod)GetRecurrencePattern;
			Properties(slots, 48, 104, "s");
			Properties(slots, 92, 148, "s");
			slots[152] = (Method)Save;
			slots[160] = (Method)Delete;
			slots[168] = (PointerMethod)Copy;
			slots[172] = (Method)Display;
			slots[184] = (PointerMethod)GetOid;
			slots[188] = (IntMethod)((self, pBlob) => GetInk(self, new IntPtr(pBlob), 188));
			slots[192] = (PointerMethod)((self, pBlob) => PutInk(self, pBlob, 188));
			return Vtable(slots);
		}

		static IntPtr PatternVtable()
		{
			Dictionary<int, Delegate> slots = Slots();
			Properties(slots, 28, 80, "iddddiiiiiiii");
			slots[132] = (PointerMethod)GetExceptions;
			return Vtable(slots);
		}

		static IntPtr ExceptionsVtable()
		{
			Dictionary<int, Delegate> slots = Slots();
			slots[28] = (IndexedMethod)GetException;
			slots[32] = (PointerMethod)((self, pCount) => Locked(() => Write(pCount, Find(self).Pattern.Exceptions.Count)));
			return Vtable(slots);
		}

		static IntPtr ExceptionVtable()
		{
			Dictionary<int, Delegate> slots = Slots();
			slots[28] = Getter(28);
			slots[32] = Getter(32);
			slots[36] = Getter(36);
			return Vtable(slots);
		}

		#endregion

		#region Objects

		static StoreObject New(IntPtr vtable)
		{
			StoreObject obj = new StoreObject();
			obj.Block = Marshal.AllocHGlobal(IntPtr.Size);
			Marshal.WriteIntPtr(obj.Block, vtable);
			s_objects.Add(obj.Block, obj);
			return obj;
		}

		static StoreObject Find(IntPtr block)
		{
			return s_objects[block];
		}

		static StoreObject CopyOf(StoreObject item)
		{
			StoreObject copy = New(Marshal.ReadIntPtr(item.Block));
			copy.Values = new Dictionary<int, object>(item.Values);
			return copy;
		}

		static StoreObject PatternOf(StoreObject item)
		{
			if (item.Pattern == null)
				item.Pattern = New(s_pattern);
			return item.Pattern;
		}

		/// <summary>
		/// Writes a value where the caller's out pointer points; an object handed out counts one
		/// reference more.
		/// </summary>
		static void Write(IntPtr pValue, object value)
		{
			StoreObject obj = value as StoreObject;
			if (obj != null)
			{
				obj.References++;
				Marshal.WriteIntPtr(pValue, obj.Block);
			}
			else if (value is string)
				Marshal.WriteIntPtr(pValue, Marshal.StringToBSTR((string)value));
			else if (value is double)
				Marshal.WriteInt64(pValue, BitConverter.DoubleToInt64Bits((double)value));
			else
				Marshal.WriteInt64(pValue, value == null ? 0 : (int)value);
		}

		static int Locked(Action action)
		{
			lock (s_sync)
				action();
			return S_OK;
		}

		static object Value(StoreObject obj, int key)
		{
			object value;
			obj.Values.TryGetValue(key, out value);
			return value;
		}

		static int Get(IntPtr self, IntPtr pValue, int key)
		{
			return Locked(() => Write(pValue, Value(Find(self), key)));
		}

		static int Set(IntPtr self, int key, object value)
		{
			return Locked(() => Find(self).Values[key] = value);
		}

		static int Release(IntPtr self)
		{
			lock (s_sync)
				return --Find(self).References;
		}

		#endregion

		#region Methods

		static int CreateInstance(IntPtr self, IntPtr outer, IntPtr riid, IntPtr ppv)
		{
			return Locked(() => Write(ppv, New(s_application)));
		}

		static int CreateItem(IntPtr self, int itemType, IntPtr pItem)
		{
			// 1 is an appointment, 3 a task.
			if (itemType != 1 && itemType != 3)
				return E_INVALIDARG;
			return Locked(() => Write(pItem, New(itemType == 3 ? s_task : s_appointment)));
		}

		static int Save(IntPtr self)
		{
			lock (s_sync)
			{
				StoreObject item = Find(self);
				if (item.Oid == 0)
					item.Oid = ++s_lastOid;
				s_saved[item.Oid] = item;
			}
			return S_OK;
		}

		static int Delete(IntPtr self)
		{
			lock (s_sync)
				return s_saved.Remove(Find(self).Oid) ? S_OK : E_FAIL;
		}

		static int Copy(IntPtr self, IntPtr pItem)
		{
			return Locked(() => Write(pItem, CopyOf(Find(self))));
		}

		static int Display(IntPtr self)
		{
			return Locked(() => Displayed = Find(self).Oid);
		}

		static int GetOid(IntPtr self, IntPtr pOid)
		{
			return Locked(() => Write(pOid, Find(self).Oid));
		}

		static int GetRecurrencePattern(IntPtr self, IntPtr pPattern)
		{
			return Locked(() => Write(pPattern, PatternOf(Find(self))));
		}

		static int IsRecurring(IntPtr self, IntPtr pValue)
		{
			return Locked(() => Write(pValue, Find(self).Pattern != null ? 1 : 0));
		}

		static int ClearRecurrencePattern(IntPtr self)
		{
			return Locked(() => Find(self).Pattern = null);
		}

		/// <summary>
		/// Putting Complete nonzero sets DateCompleted to that moment.
		/// </summary>
		static int PutComplete(IntPtr self, int complete)
		{
			lock (s_sync)
			{
				if (complete != 0)
					Find(self).Values[56] = DateTime.Now.ToOADate();
				return Set(self, 64, complete);
			}
		}

		/// <summary>
		/// Moves a recurring task's StartDate and DueDate to the next occurrence.
		/// </summary>
		static int SkipRecurrence(IntPtr self)
		{
			lock (s_sync)
			{
				StoreObject task = Find(self);
				if (task.Pattern == null)
					return E_FAIL;
				int interval = (int)(Value(task.Pattern, 56) ?? 0);
				foreach (int key in new int[] { 48, 52 })
				{
					DateTime date = DateTime.FromOADate((double)(Value(task, key) ?? 0.0));
					switch ((int)(Value(task.Pattern, 28) ?? 0))
					{
						case 0: // Daily
							date = date.AddDays(interval);
							break;
						case 1: // Weekly
							date = date.AddDays(7 * interval);
							break;
						case 2: // Monthly
						case 3: // MonthNth
							date = date.AddMonths(interval);
							break;
						default: // Yearly, YearNth
							date = date.AddYears(1);
							break;
					}
					task.Values[key] = date.ToOADate();
				}
			}
			return S_OK;
		}

		/// <summary>
		/// Writes the count and a copy of the ink, in local memory that the caller frees, into the
		/// caller's CEBLOB (count at 0, 32-bit data pointer at 4).
		/// </summary>
		static int GetInk(IntPtr self, IntPtr pBlob, int key)
		{
			byte[] ink;
			lock (s_sync)
				ink = (byte[])Value(Find(self), key) ?? new byte[0];
			IntPtr data = LocalAlloc(0x40, ink.Length);
			Marshal.Copy(ink, 0, data, ink.Length);
			Marshal.WriteInt32(pBlob, ink.Length);
			Marshal.WriteInt32(pBlob, 4, data.ToInt32());
			return S_OK;
		}

		static int PutInk(IntPtr self, IntPtr pBlob, int key)
		{
			byte[] ink = new byte[Marshal.ReadInt32(pBlob)];
			Marshal.Copy(new IntPtr(Marshal.ReadInt32(pBlob, 4)), ink, 0, ink.Length);
			return Set(self, key, ink);
		}

		static int GetExceptions(IntPtr self, IntPtr pExceptions)
		{
			return Locked(() =>
			{
				StoreObject exceptions = New(s_exceptions);
				exceptions.Pattern = Find(self);
				Write(pExceptions, exceptions);
			});
		}

		static int GetException(IntPtr self, int index, IntPtr pException)
		{
			lock (s_sync)
			{
				List<StoreObject> exceptions = Find(self).Pattern.Exceptions;
				if (index < 1 || index > exceptions.Count)
					return E_INVALIDARG;
				Write(pException, exceptions[index - 1]);
			}
			return S_OK;
		}

		#endregion
	}
}
