/*
 * Checks local helpers through their results: a compression and encryption round trip, window
 * bounds stored in the registry, the Outlook version read from the registry, and opening a page in
 * the registered browser. The tests write to HKEY_LOCAL_MACHINE and HKEY_CLASSES_ROOT, so they
 * need the rights to do so. Test parallelization is turned off for the whole assembly, because
 * these tests and the web service tests share registry keys and the stub's port.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rennomex.Tests
{
	public class LocalTests
	{
		[Fact]
		public void TextComesBackWholeThroughCompressionAndEncryption()
		{
			// The text mixes \r\n with lone \n, so any change to line endings fails the
			// comparison.
			string text = "Dear team,\r\nthe figures are in.\nRegards\n";

			byte[] sent = Encription.Encript(Compression.CompressString(text));

			Assert.Equal(text, Compression.UnCompressString(Encription.Decrypt(sent)));

			// The accented letters check that characters beyond ASCII survive compression alone;
			// this case skips encryption.
			string accented = "Grüße aus Köln, café à côté";
			Assert.Equal(accented, Compression.UnCompressString(Compression.CompressString(accented)));
		}

		[Fact]
		public void RegistryFormKeepsPlaceAndSize()
		{
			// Passing false means no error is raised if the key is absent. With nothing stored,
			// the test expects SetLocation to leave the bounds as they were set.
			Registry.LocalMachine.DeleteSubKeyTree(RegistryForm.RegPath + "\\Location", false);
			Form untouched = new Form();
			untouched.SetBounds(40, 50, 300, 200);
			RegistryForm.SetLocation(untouched);
			Assert.Equal(new System.Drawing.Rectangle(40, 50, 300, 200), untouched.Bounds);

			Form saved = new Form();
			saved.SetBounds(120, 80, 420, 310);
			RegistryForm.SaveLocation(saved);
			Form restored = new Form();
			RegistryForm.SetLocation(restored);
			Assert.Equal(saved.Bounds, restored.Bounds);

			// The expected rectangle is 120+30 by 80+30 at the same 420x310 size, so the test
			// expects OffsetLocation to store the bounds shifted 30 pixels on both axes.
			RegistryForm.OffsetLocation(saved);
			RegistryForm.SetLocation(restored);
			Assert.Equal(new System.Drawing.Rectangle(150, 110, 420, 310), restored.Bounds);
		}

		[Fact]
		public void OutlookVersionReadsCurVerElseNine()
		{
			// With the key removed, the test expects the fallback of 9.
			Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
			Assert.Equal(9, OutlookVersion.GetOutlookVersion());

			// An empty value name sets the key's default value; the test expects 11, the trailing
			// number of that value.
			Registry.ClassesRoot.CreateSubKey("Outlook.Application\\CurVer").SetValue("", "Outlook.Application.11");
			Assert.Equal(11, OutlookVersion.GetOutlookVersion());
		}

		[Fact]
		public void WebsitePageOpensInTheDefaultBrowser()
		{
			// getDefaultBrowser lower-cases the registered path, so the stand-in is copied to a lower-case one.
			string browser = Path.Combine(Path.GetTempPath(), "rennomex-browser.exe");
			// The path climbs four folders from the test's output folder to reach
			// stubs/browser.exe.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/browser.exe"), browser, true);
			string opened = Path.GetTempFileName();
			// Processes started afterwards inherit this variable, so a program launched by FAQs
			// can find the log file.
			Environment.SetEnvironmentVariable("RENNOMEX_BROWSER_LOG", opened);
			// The command is the quoted program path followed by %1, which stands for the URL
			// being opened.
			Registry.ClassesRoot.CreateSubKey("HTTP\\shell\\open\\command").SetValue("", "\"" + browser + "\" %1");

			Website_urls.FAQs();

			// GetTempFileName creates an empty file, so the loop polls up to 50 times at 100 ms,
			// about 5 seconds, until the separately running browser has written to it.
			for (int wait = 0; wait < 50 && new FileInfo(opened).Length == 0; wait++)
			{
				Thread.Sleep(100);
			}
			// The expected text is exactly one URL followed by a newline, so a second launch or a
			// different URL fails the test.
			Assert.Equal("http://www.Rennomex.com/PageMapper.aspx?page=faqs\n", File.ReadAllText(opened));
		}
	}
}
