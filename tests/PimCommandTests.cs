/*
 * Checks that a PimCommand raises Select only for the message registered under its own name,
 * reading WParam as the item id and LParam as the item type.
 */
using System;
using System.Runtime.InteropServices;
using InTheHand.PocketOutlook;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace InTheHand.PocketOutlook.Tests
{
	public class PimCommandTests
	{
		[DllImport("coredll.dll", EntryPoint = "RegisterWindowMessage")]
		static extern int RegisterWindowMessage(string name);

		[Fact]
		public void SelectIsRaisedForItsMessageOnly()
		{
			PimCommand command = new PimCommand("Tests.EXE");
			PimEventArgs received = null;
			command.Select += (sender, e) => received = e;

			// Result must stay at its preset 7, so a foreign message is left unanswered.
			Message other = new Message { HWnd = command.Hwnd, Msg = RegisterWindowMessage("other.exe"), Result = new IntPtr(7) };
			MessageWindow.SendMessage(ref other);
			Assert.Null(received);
			Assert.Equal(new IntPtr(7), other.Result);

			// The name is lowercase here, yet the test expects the same message the command
			// registered from Tests.EXE.
			Message m = new Message { HWnd = command.Hwnd, Msg = RegisterWindowMessage("tests.exe"), WParam = new IntPtr(42), LParam = new IntPtr((int)ItemType.Appointment) };
			MessageWindow.SendMessage(ref m);
			Assert.Equal(ItemType.Appointment, received.ItemType);
			Assert.Equal(42, received.ItemId);
			Assert.Equal(command.Hwnd, m.Result);
		}
	}
}
