/*
 * Reads the major version number of the registered Outlook COM server from the default value of
 * its CurVer key. It returns 9 whenever the key, the value or the numeric suffix can't be read.
 */
using System;
using Microsoft.Win32;

namespace Rennomex
{
	public class OutlookVersion
	{
		public OutlookVersion()
		{
		}

		public static int GetOutlookVersion()
		{
			RegistryKey key = null;

			try
			{
				key = Registry.ClassesRoot.OpenSubKey("Outlook.Application\\CurVer",false);

				if (key != null)
				{		
					string outlookVersion = key.GetValue("", "Outlook.Application.9").ToString();
					key.Close();

					// For example, "Outlook.Application.11" keeps the text after the last period,
					// "11", which converts to 11. A suffix that isn't numeric throws, and the
					// catch path returns 9.
					int lastPeriod = outlookVersion.LastIndexOf(".");

					if (lastPeriod >= 0)
					{
						outlookVersion = outlookVersion.Remove(0, lastPeriod + 1);
						return  Convert.ToInt32(outlookVersion);
					}
				}
			}
			catch (Exception )
			{
				if (key != null)
				{
					key.Close();
				}
			}
			return 9;
		}
	}
}
