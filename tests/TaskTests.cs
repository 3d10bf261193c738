/*
 * Exercises Task items created through OutlookApplication: field round trips after Save, ink
 * bytes, copying, display, deletion and recurrence. Each test disposes its application when it is
 * done.
 */
using System;
using System.Runtime.InteropServices;
using InTheHand.PocketOutlook;
using PimStore;
using Xunit;

namespace InTheHand.PocketOutlook.Tests
{
	// One collection with AppointmentTests: Store.Displayed is process-wide.
	[Collection("Store")]
	public class TaskTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so Store.Register runs ahead of every fact.
		/// </summary>
		public TaskTests()
		{
			Store.Register();
		}

		[Fact]
		public void FieldsAreKeptAndSaveGivesAnOid()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				Task task = application.CreateTask();
				task.Subject = "Pay the rent";
				task.Categories = "Home";
				task.Body = "Before noon";
				task.Importance = Importance.High;
				task.Sensitivity = Sensitivity.Private;
				task.TeamTask = true;
				task.StartDate = new DateTime(2026, 12, 1);
				task.DueDate = new DateTime(2026, 12, 31);
				task.ReminderSet = true;
				task.ReminderSoundFile = @"\Windows\Alarm1.wav";
				task.ReminderTime = new DateTime(2026, 12, 30, 9, 15, 0);
				task.ReminderOptions = ReminderOptions.Dialog | ReminderOptions.Sound;
				// A task that is not complete reports DateTime.MinValue as its completion date.
				Assert.Equal(DateTime.MinValue, task.DateCompleted);
				task.Complete = true;
				task.Save();

				Assert.NotEqual(0, task.Oid);
				// ToString returns the subject.
				Assert.Equal("Pay the rent", task.ToString());
				Assert.Equal("Home", task.Categories);
				Assert.Equal("Before noon", task.Body);
				Assert.Equal(Importance.High, task.Importance);
				Assert.Equal(Sensitivity.Private, task.Sensitivity);
				Assert.True(task.TeamTask);
				Assert.Equal(new DateTime(2026, 12, 1), task.StartDate);
				Assert.Equal(new DateTime(2026, 12, 31), task.DueDate);
				Assert.True(task.ReminderSet);
				Assert.Equal(@"\Windows\Alarm1.wav", task.ReminderSoundFile);
				Assert.Equal(new DateTime(2026, 12, 30, 9, 15, 0), task.ReminderTime);
				Assert.Equal(ReminderOptions.Dialog | ReminderOptions.Sound, task.ReminderOptions);
				Assert.True(task.Complete);
				// Marking the task complete stamps DateCompleted with the current time, so it must
				// fall within the last minute.
				Assert.InRange(task.DateCompleted, DateTime.Now.AddMinutes(-1), DateTime.Now);
			}
		}

		[Fact]
		public void BodyInkIsKept()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				Task task = application.CreateTask();
				// A fresh task has an empty ink array, not null.
				Assert.Empty(task.BodyInk);
				// The 250 checks that a byte above 127 survives the round trip.
				task.BodyInk = new byte[] { 1, 2, 3, 250 };
				Assert.Equal(new byte[] { 1, 2, 3, 250 }, task.BodyInk);
			}
		}

		[Fact]
		public void CopyDisplayAndDelete()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				Task task = application.CreateTask();
				task.Subject = "Original";
				// Deleting a task that was never saved throws COMException.
				Assert.Throws<COMException>(() => task.Delete());
				task.Save();

				Task copy = (Task)task.Copy();
				Assert.Equal("Original", copy.Subject);
				// The copy keeps the subject but has Oid 0, so it is unsaved, and it stays bound
				// to the same application.
				Assert.Equal(0, copy.Oid);
				Assert.Same(application, copy.Application);
				// Display records this task's Oid in Store.Displayed.
				task.Display();
				Assert.Equal(task.Oid, Store.Displayed);
				task.Delete();
			}
		}

		[Fact]
		public void RecurrenceIsKeptSkippedAndCleared()
		{
			using (OutlookApplication application = new OutlookApplication())
			{
				Task task = application.CreateTask();
				task.StartDate = new DateTime(2026, 12, 1);
				task.DueDate = new DateTime(2026, 12, 2);
				Assert.False(task.IsRecurring);
				// Skipping on a task with no recurrence throws InvalidOperationException.
				Assert.Throws<InvalidOperationException>(() => task.SkipRecurrence());

				RecurrencePattern pattern = task.RecurrencePattern;
				// Setting the pattern's properties alone makes the task recurring; the pattern is
				// never assigned back to the task.
				pattern.RecurrenceType = RecurrenceType.Weekly;
				pattern.Interval = 2;
				pattern.DayOfWeekMask = DaysOfWeek.Tuesday | DaysOfWeek.Friday;
				pattern.PatternStartDate = new DateTime(2026, 12, 1);
				pattern.Occurrences = 5;
				Assert.True(task.IsRecurring);
				pattern = task.RecurrencePattern;
				Assert.Equal(RecurrenceType.Weekly, pattern.RecurrenceType);
				Assert.Equal(2, pattern.Interval);
				Assert.Equal(DaysOfWeek.Tuesday | DaysOfWeek.Friday, pattern.DayOfWeekMask);
				Assert.Equal(new DateTime(2026, 12, 1), pattern.PatternStartDate);
				Assert.Equal(5, pattern.Occurrences);

				// The start is a Tuesday. With a two-week interval, the skip moves start and due
				// by 14 days, to the 15th and 16th. This keeps their one-day span and passes over
				// the Friday on the 4th.
				task.SkipRecurrence();
				Assert.Equal(new DateTime(2026, 12, 15), task.StartDate);
				Assert.Equal(new DateTime(2026, 12, 16), task.DueDate);
				// Clearing the pattern makes the task non-recurring again.
				task.ClearRecurrencePattern();
				Assert.False(task.IsRecurring);
			}
		}
	}
}
