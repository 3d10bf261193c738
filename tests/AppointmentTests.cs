/*
 * Tests run the wrapper classes against the in-process PimStore, whose class factory serves the
 * CoCreateInstance behind each OutlookApplication. A value put through a wrapper lands in the
 * store object's Values dictionary and comes back from there. The store's saved items, last Oid
 * and Displayed are static and shared by every test.
 */
using System;
using System.Collections;
using InTheHand.PocketOutlook;
using PimStore;
using Xunit;

namespace InTheHand.PocketOutlook.Tests
{
	/// <summary>
	/// Tests in one xUnit collection run one after another, so they never race on the store's
	/// static state.
	/// </summary>
	[Collection("Store")]
	public class AppointmentTests
	{
		public AppointmentTests()
		{
			// After the first call in a process, Register returns at once, so each test instance
			// can call it.
			Store.Register();
		}

		[Fact]
		public void ItemIsKeptCopiedDisplayedAndDeleted()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				Appointment appointment = application.CreateAppointment();
				appointment.Categories = "Work";
				appointment.Body = "Room 4";
				appointment.BodyInk = new byte[] { 9, 8, 7 };
				// The store's Save gives an Oid only while it is zero, taking ++s_lastOid, so an
				// unsaved item reads 0.
				Assert.Equal(0, appointment.Oid);
				appointment.Save();

				Assert.NotEqual(0, appointment.Oid);
				Assert.Equal("Work", appointment.Categories);
				Assert.Equal("Room 4", appointment.Body);
				// The ink goes out and back through a CEBLOB, with its bytes copied each way, so
				// this checks the round trip and not one shared array.
				Assert.Equal(new byte[] { 9, 8, 7 }, appointment.BodyInk);
				// CopyOf builds a new block on the same vtable with a copy of the Values
				// dictionary, so the copy reads the same body and ink.
				Appointment copy = (Appointment)appointment.Copy();
				Assert.Equal("Room 4", copy.Body);
				Assert.Equal(new byte[] { 9, 8, 7 }, copy.BodyInk);
				appointment.Display();
				// In the store, Display records the item's Oid in Store.Displayed.
				Assert.Equal(appointment.Oid, Store.Displayed);
				appointment.Delete();
				// The first Delete removed the Oid from the saved items; the second returns
				// E_FAIL, which ThrowExceptionForHR raises as a COMException.
				Assert.Throws<System.Runtime.InteropServices.COMException>(() => appointment.Delete());
			}
		}

		[Fact]
		public void PatternIsKept()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				RecurrencePattern pattern = application.CreateAppointment().RecurrencePattern;
				pattern.RecurrenceType = RecurrenceType.MonthNth;
				pattern.StartTime = new DateTime(2026, 12, 1, 9, 0, 0);
				pattern.EndTime = new DateTime(2026, 12, 1, 10, 30, 0);
				pattern.Duration = TimeSpan.FromMinutes(90.5);
				pattern.Interval = 3;
				pattern.DayOfWeekMask = DaysOfWeek.Monday;
				pattern.Instance = 2;
				pattern.PatternEndDate = new DateTime(2027, 12, 31);

				Assert.Equal(new DateTime(2026, 12, 1, 9, 0, 0), pattern.StartTime);
				Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0), pattern.EndTime);
				// The test expects the half minute to be dropped, so 90.5 minutes reads back as
				// 90.
				Assert.Equal(TimeSpan.FromMinutes(90), pattern.Duration);
				Assert.Equal(3, pattern.Interval);
				Assert.Equal(DaysOfWeek.Monday, pattern.DayOfWeekMask);
				Assert.Equal(2, pattern.Instance);
				Assert.Equal(new DateTime(2027, 12, 31), pattern.PatternEndDate);

				pattern.RecurrenceType = RecurrenceType.Yearly;
				pattern.DayOfMonth = 31;
				pattern.MonthOfYear = 12;
				Assert.Equal(31, pattern.DayOfMonth);
				Assert.Equal(12, pattern.MonthOfYear);
			}
		}

		[Fact]
		public void PatternRejectsWhatItsTypeDoesNotCarry()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				RecurrencePattern pattern = application.CreateAppointment().RecurrencePattern;
				pattern.RecurrenceType = RecurrenceType.Yearly;
				// Which members a pattern allows depends on its RecurrenceType; Yearly refuses
				// Interval, and MonthOfYear takes no value past 12.
				Assert.Throws<NotSupportedException>(() => pattern.Interval);
				Assert.Throws<ArgumentOutOfRangeException>(() => pattern.MonthOfYear = 13);
				pattern.RecurrenceType = RecurrenceType.Daily;
				Assert.Throws<NotSupportedException>(() => pattern.DayOfWeekMask);
				Assert.Throws<NotSupportedException>(() => pattern.Instance);
				pattern.RecurrenceType = RecurrenceType.Weekly;
				Assert.Throws<NotSupportedException>(() => pattern.DayOfMonth);
				pattern.RecurrenceType = RecurrenceType.Monthly;
				Assert.Throws<NotSupportedException>(() => pattern.MonthOfYear);
				Assert.Throws<ArgumentOutOfRangeException>(() => pattern.DayOfMonth = 0);
				Assert.Throws<ArgumentOutOfRangeException>(() => pattern.DayOfMonth = 32);
				Assert.Throws<ArgumentOutOfRangeException>(() => pattern.Duration = TimeSpan.FromDays(31));

				pattern.NoEndDate = true;
				pattern.PatternEndDate = new DateTime(2027, 1, 1);
				// With NoEndDate set, the end date put is expected to be ignored and Occurrences
				// to have no finite value.
				Assert.Equal(DateTime.MinValue, pattern.PatternEndDate);
				Assert.Throws<NotFiniteNumberException>(() => pattern.Occurrences);

				// A task's pattern is expected to refuse the time members and Exceptions that an
				// appointment's pattern carries.
				RecurrencePattern taskPattern = application.CreateTask().RecurrencePattern;
				Assert.Throws<NotSupportedException>(() => taskPattern.StartTime);
				Assert.Throws<NotSupportedException>(() => taskPattern.EndTime);
				Assert.Throws<NotSupportedException>(() => taskPattern.Duration);
				Assert.Throws<NotSupportedException>(() => taskPattern.Exceptions);
			}
		}

		[Fact]
		public void ExceptionsComeFromTheStore()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				Appointment appointment = application.CreateAppointment();
				appointment.Body = "Stand-up";
				appointment.Save();
				RecurrencePattern pattern = appointment.RecurrencePattern;
				// AddException finds the appointment among the saved items by Oid, so Save must
				// come first. PatternOf reuses the pattern that RecurrencePattern made, so the
				// exceptions show through it.
				Store.AddException(appointment.Oid, new DateTime(2026, 12, 7, 9, 0, 0), true);
				Store.AddException(appointment.Oid, new DateTime(2026, 12, 14, 9, 0, 0), false);

				RecurrenceExceptionCollection exceptions = pattern.Exceptions;
				Assert.Equal(2, exceptions.Count);
				// The indexer adds 1 for the store, so index 0 is the first exception added.
				Assert.Equal(new DateTime(2026, 12, 7, 9, 0, 0), exceptions[0].OriginalDate);
				Assert.True(exceptions[0].Deleted);
				Assert.False(exceptions[1].Deleted);
				Assert.Equal("Stand-up", exceptions[1].AppointmentItem.Body);
				Assert.Same(application, exceptions[1].Application);
				int seen = 0;
				foreach (RecurrenceException exception in (IEnumerable)exceptions)
					Assert.Equal(exceptions[seen++].OriginalDate, exception.OriginalDate);
				Assert.Equal(2, seen);

				object[] copied = new object[3];
				((ICollection)exceptions).CopyTo(copied, 1);
				Assert.Null(copied[0]);
				Assert.Equal(new DateTime(2026, 12, 14, 9, 0, 0), ((RecurrenceException)copied[2]).OriginalDate);
				// Index 2 becomes store index 3, past a count of 2; the store's E_INVALIDARG
				// surfaces as ArgumentException.
				Assert.Throws<ArgumentException>(() => exceptions[2]);
			}
		}
	}
}
