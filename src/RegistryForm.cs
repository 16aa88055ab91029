/*
 * Stores a window's size and position under a per-machine registry key and restores them later.
 * SaveLocation stores the current bounds. OffsetLocation stores them shifted 30 pixels right and
 * down. SetLocation reads them back and keeps the form's current value for any entry that is
 * missing.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace Rennomex
{
	public class RegistryForm
	{
		/// <summary>
		/// Base key under HKEY_LOCAL_MACHINE, which WebService also uses for the client ID. Writing
		/// to it needs write access to the machine hive.
		/// </summary>
		public static string RegPath = "Software\\Britemex\\Rennomex";


		public RegistryForm()
		{
		}

		public static void SaveLocation(Form form)
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(RegPath + "\\Location");

			// The height value is named "Heigth" in all three methods. The names must stay
			// identical, or the stored height is never found.
			key.SetValue("Heigth", form.Height);
			key.SetValue("Width", form.Width);
			key.SetValue("Left", form.Left);
			key.SetValue("Top", form.Top);
			key.Close();
		}

		public static void OffsetLocation(Form form)
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(RegPath + "\\Location");

			key.SetValue("Heigth", form.Height);
			key.SetValue("Width", form.Width);
			// For example, a form at Left 100, Top 50 is stored as 130, 80. The next SetLocation
			// then places a form 30 pixels right of and below it.
			key.SetValue("Left", form.Left + 30);
			key.SetValue("Top", form.Top + 30);
			key.Close();
		}


		public static void SetLocation(Form form)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(RegPath + "\\Location");

			if (key == null)
			{
				key = Registry.LocalMachine.CreateSubKey(RegPath + "\\Location");
			}

			// The int casts rely on the values having been written as ints by the methods above. A
			// value of another registry type makes the cast throw.
			form.Height = (int)key.GetValue("Heigth",form.Height);
			form.Width = (int)key.GetValue("Width",form.Width);
			form.Left = (int)key.GetValue("Left",form.Left);
			form.Top = (int)key.GetValue("Top",form.Top);
			key.Close();
		}
	}
}
