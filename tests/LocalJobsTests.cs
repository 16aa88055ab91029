using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rennomex.Tests
{
	public class LocalJobsTests
	{
		[Fact]
		public void TextComesBackWholeThroughCompressionAndEncryption()
		{
			string text = "Dear team,\r\nthe figures are in.\nRegards\n";

			byte[] sent = Encription.Encript(Compression.CompressString(text));

			Assert.Equal(text, Compression.UnCompressString(Encription.Decrypt(sent)));
		}

		[Fact]
		public void RegistryFormKeepsPlaceAndSize()
		{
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

			RegistryForm.OffsetLocation(saved);
			RegistryForm.SetLocation(restored);
			Assert.Equal(new System.Drawing.Rectangle(150, 110, 420, 310), restored.Bounds);
		}

		[Fact]
		public void OutlookVersionReadsCurVerElseNine()
		{
			Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
			Assert.Equal(9, OutlookVersion.GetOutlookVersion());

			Registry.ClassesRoot.CreateSubKey("Outlook.Application\\CurVer").SetValue("", "Outlook.Application.11");
			Assert.Equal(11, OutlookVersion.GetOutlookVersion());
		}
	}
}
