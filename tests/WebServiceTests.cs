/*
 * Runs WebService calls against a ClientWebServiceStub that listens on the port of the same app
 * setting the client proxy reads. xUnit builds a new instance for each test, so each test gets a
 * fresh stub, and Dispose stops it to free the port. The stub's balances are static and outlive
 * any single stub, but stored Rennomexes do not. NewClientID clears the stored ID so that the next
 * GetClientID registers a new one. Shown closes the dialogs a call opens and returns them, so the
 * calls never wait for a click.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Rennomex.Stubs;
using Xunit;

namespace Rennomex.Tests
{
	public class WebServiceTests : IDisposable
	{
		private static int port = new Uri(ConfigurationManager.AppSettings["Rennomex.ClientWebService.RennomexcomClientWebService"]).Port;
		/// <summary>
		/// Naming the client's own version as the newest release makes the version check answer
		/// true, because the stub compares client_version &gt;= newest.
		/// </summary>
		private ClientWebServiceStub stub = new ClientWebServiceStub(port, WebService.client_version);

		public void Dispose()
		{
			this.stub.Stop();
		}

		// Runs the call and closes each window that it shows; gives those windows.
		private static List<Form> Shown(Action call)
		{
			List<Form> shown = new List<Form>();
			// A WinForms timer ticks only while this thread runs a message loop, such as the one
			// inside ShowDialog; a call that shows no window gives an empty list.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// The forms are copied with ToList first, because closing a form removes it from
				// OpenForms while the loop is running.
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					shown.Add(form);
					form.Close();
				}
			};
			timer.Start();
			call();
			timer.Stop();
			return shown;
		}

		private static string NewClientID()
		{
			// The false argument tolerates a missing value; with no ID stored, the tests expect
			// GetClientID to register and store a new one.
			Registry.LocalMachine.CreateSubKey(RegistryForm.RegPath).DeleteValue("clientID", false);
			return WebService.GetClientID();
		}

		[Fact]
		public void GetClientIDRegistersOnceAndKeepsTheID()
		{
			string id = NewClientID();

			Assert.NotNull(id);
			Assert.Equal(id, Registry.LocalMachine.OpenSubKey(RegistryForm.RegPath).GetValue("clientID"));
			Assert.Equal(id, WebService.GetClientID());
		}

		[Fact]
		public void CreatedRennomexComesBackAndTakesOneFromTheBalance()
		{
			ClientWebServiceStub.OpenAccount(NewClientID(), 5);
			string text = "Dear team,\r\nthe figures are in.\nRegards\n";

			string id = WebService.CreateRennomex(60, text, true, true, true);
			WebService.ReturnPackage package = WebService.RetrieveRennomex(id);

			Assert.Equal(text, package.data);
			Assert.True(package.allowprinting);
			Assert.NotEmpty(package.timeleft);
			// The account was opened with 5, and one creation leaves 4.
			Assert.Equal(4, WebService.GetRennomexBalance().balance);
		}

		[Fact]
		public void CreateWithoutAccountOrBalanceShowsItsDialog()
		{
			string id = NewClientID();
			string created = "not called";
			// created starts out non-null, so the Assert.Null below shows that the call ran and
			// returned null. The new ID has no account in the stub, so the stub refuses the
			// creation.
			Assert.IsType<TestDriveExpireDialog>(Assert.Single(Shown(() => created = WebService.CreateRennomex(60, "text", false, false, false))));
			Assert.Null(created);

			// A balance of 0 passes the account check but fails the stub's check for a balance at
			// or below zero.
			ClientWebServiceStub.OpenAccount(id, 0);
			Assert.IsType<ZeroBalanceDialog>(Assert.Single(Shown(() => created = WebService.CreateRennomex(60, "text", false, false, false))));
			Assert.Null(created);
		}

		[Fact]
		public void RetrieveOfExpiredOrLimitedRennomexShowsItsMessage()
		{
			ClientWebServiceStub.OpenAccount(NewClientID(), 2);
			// 0.001 minutes is 60 ms, so the Rennomex has expired by the end of the 200 ms sleep.
			// The balance of 2 covers both creations.
			string expired = WebService.CreateRennomex(0.001, "text", false, false, false);
			string limited = WebService.CreateRennomex(60, "text", false, true, false);
			Thread.Sleep(200);
			WebService.ReturnPackage package = new WebService.ReturnPackage();

			Assert.Equal("Rennomex has expired", Assert.Single(Shown(() => package = WebService.RetrieveRennomex(expired))).Text);
			Assert.Null(package);

			// After a new ID is registered, the caller is no longer the client that created
			// limited.
			NewClientID();
			package = new WebService.ReturnPackage();
			Assert.Equal("Access Denied", Assert.Single(Shown(() => package = WebService.RetrieveRennomex(limited))).Text);
			Assert.Null(package);
		}

		[Fact]
		public void CheckForNewerReleaseComparesWithTheNewestRelease()
		{
			Assert.True(WebService.CheckForNewerRelease());

			// Stop frees the port before the new listener claims it, and Dispose then stops the
			// replacement, since the field now holds it.
			this.stub.Stop();
			this.stub = new ClientWebServiceStub(port, "1.1.3505");
			// The test expects the client's version to be below 1.1.3505, so the stub answers
			// false.
			Assert.False(WebService.CheckForNewerRelease());
		}
	}
}
