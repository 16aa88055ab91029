/*
 * Prints the client ID, the release check and the account balance through the static WebService
 * calls, then creates a Rennomex for 60 from the joined arguments and reads it back.
 */
using System;

namespace Rennomex.Example
{
	public class Program
	{
		public static void Main(string[] args)
		{
			Console.WriteLine("Client id: " + WebService.GetClientID());
			Console.WriteLine("Up to date: " + WebService.CheckForNewerRelease());
			Console.WriteLine("Balance: " + WebService.GetRennomexBalance().balance);

			string id = WebService.CreateRennomex(60, string.Join(" ", args), true, false, true);
			// CreateRennomex can give null; the tests expect that after a refused creation, and
			// then there is nothing to retrieve.
			if (id != null)
			{
				WebService.ReturnPackage package = WebService.RetrieveRennomex(id);
				Console.WriteLine("Rennomex " + id + ", " + package.timeleft + " left:");
				Console.WriteLine(package.data);
			}
		}
	}
}
