/*
 * Opens pages of the product website in the browser registered for the HTTP protocol. Each public
 * method appends a PageMapper.aspx query naming one page to RootUrl and passes the result to
 * StartBrowser. StartBrowser looks up the browser executable in the registry and starts it with
 * the URL as its only argument.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Rennomex
{
	public class Website_urls
	{
		/// <summary>
		/// The root ends with a slash, so each page path is appended directly.
		/// </summary>
		private static string RootUrl="http://www.Rennomex.com/";


		public Website_urls()
		{
		}


		public static void Downloads()
		{
			string url = RootUrl + "PageMapper.aspx?page=downloads";
			StartBrowser(url);
		}

		public static void HowTo()
		{
			string url = RootUrl + "PageMapper.aspx?page=howto";
			StartBrowser(url);
		}

		public static void FAQs()
		{
			string url = RootUrl + "PageMapper.aspx?page=faqs";
			StartBrowser(url);
		}

		public static void MessageBoard()
		{
			string url = RootUrl + "PageMapper.aspx?page=messageboard";
			StartBrowser(url);
		}

		public static void TechSupport()
		{
			string url = RootUrl + "PageMapper.aspx?page=techsupport";
			StartBrowser(url);
		}

		public static void RequestFeature()
		{
			string url = RootUrl + "PageMapper.aspx?page=requestfeature";
			StartBrowser(url);
		}

		public static void RequestEnhancement()
		{
			string url = RootUrl + "PageMapper.aspx?page=requestenhancement";
			StartBrowser(url);
		}

		public static void ReportBug()
		{
			string url = RootUrl + "PageMapper.aspx?page=reportbug";
			StartBrowser(url);
		}

		public static void OpenAnAccount()
		{
			string url = RootUrl + "PageMapper.aspx?page=openanaccount";
			StartBrowser(url);
		}

		public static void PurchaseRennomexs()
		{
			string url = RootUrl + "PageMapper.aspx?page=purchaserennomexs";
			StartBrowser(url);
		}	

		public static void TellaFriend()
		{
			string url = RootUrl + "PageMapper.aspx?page=tellafriend";
			StartBrowser(url);
		}

		/// <summary>
		/// Launches the browser executable directly instead of shell-opening the URL. An empty or
		/// wrong path from getDefaultBrowser makes Start throw, and this method doesn't catch the
		/// exception.
		/// </summary>
		private static void StartBrowser(string url)
		{
			Process proc = new Process();
			proc.StartInfo.FileName= getDefaultBrowser();
			proc.StartInfo.Arguments=url;
			proc.Start();
		}

		/// <summary>
		/// Example: the command "C:\App\browser.exe" -nohome "%1" becomes c:\app\browser.exe
		/// -nohome %1 after lowercasing and removing quotes. Cutting after the last ".exe" then
		/// leaves c:\app\browser.exe. A command that already ends in exe is kept as it is. If the
		/// key is missing, GetValue is called on null and throws.
		/// </summary>
		private static string getDefaultBrowser()
		{
			string browser = string.Empty;
			RegistryKey key = null;
			try
			{
				key=Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command",false);
				browser = key.GetValue(null).ToString().ToLower().Replace("\"","");
				if (!browser.EndsWith("exe") && browser.LastIndexOf(".exe") >= 0)
				{
					browser=browser.Substring(0,browser.LastIndexOf(".exe")+4);
				}
			}
			finally
			{
				// The finally block closes the key even when the lookup throws, and the exception
				// still leaves the method.
				if (key != null) key.Close();
			}
			return browser;
		}
	}
}
