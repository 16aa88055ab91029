// Stands in for the remote Rennomex client web service, which can't be had here.
// It serves the five SOAP 1.1 operations that RennomexcomClientWebService calls, on 127.0.0.1,
// and keeps its clients, accounts and Rennomexes in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace Rennomex.Stubs
{
	public class ClientWebServiceStub
	{
		private const string ServiceNamespace = "http://www.rennomex.com/";
		private static Dictionary<string, int> balances = new Dictionary<string, int>();

		private class StoredRennomex
		{
			public string payload;
			public string allowprinting;
			public string limitedtoaccountusers;
			public string showduration;
			public string creator;
			public DateTime expires;
		}

		private Dictionary<string, StoredRennomex> rennomexes = new Dictionary<string, StoredRennomex>();
		private Version newestRelease;
		private HttpListener listener = new HttpListener();

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
			new ClientWebServiceStub(port, args.Length > 1 ? args[1] : "1.1.3504");
			Console.WriteLine("Client web service stand-in on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		// Opens an account with a balance; only a test's own call reaches it.
		public static void OpenAccount(string clientID, int balance)
		{
			lock (balances)
			{
				balances[clientID] = balance;
			}
		}

		public ClientWebServiceStub(int port, string newestRelease)
		{
			this.newestRelease = new Version(newestRelease);
			this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			this.listener.Start();
			Thread serving = new Thread(this.Serve);
			serving.IsBackground = true;
			serving.Start();
		}

		public void Stop()
		{
			this.listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = this.listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}

				XmlDocument request = new XmlDocument();
				request.Load(context.Request.InputStream);
				XmlNode call = request.SelectSingleNode("//*[local-name()='Body']/*");
				string body;
				try
				{
					body = "<" + call.LocalName + "Response xmlns=\"" + ServiceNamespace + "\"><" + call.LocalName + "Result>" + this.Answer(call) + "</" + call.LocalName + "Result></" + call.LocalName + "Response>";
				}
				catch (Exception ex)
				{
					context.Response.StatusCode = 500;
					body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape("Server was unable to process request. --> " + ex.Message) + "</faultstring></soap:Fault>";
				}

				byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		}

		private static string Value(XmlNode call, string name)
		{
			return call.SelectSingleNode(".//*[local-name()='" + name + "']").InnerText;
		}

		private string Answer(XmlNode call)
		{
			string clientID = call.LocalName == "RegisterClient" ? null : Value(call, "clientID");
			switch (call.LocalName)
			{
				case "RegisterClient":
					return Guid.NewGuid().ToString();

				case "CreateRennomex":
					lock (balances)
					{
						if (!balances.ContainsKey(clientID))
						{
							throw new Exception("TestDrive has expired");
						}
						if (balances[clientID] <= 0)
						{
							throw new Exception("Sorry no action can be completed because your account balance is ZERO.");
						}
						balances[clientID]--;
					}
					StoredRennomex stored = new StoredRennomex();
					stored.payload = Value(call, "payload");
					stored.allowprinting = Value(call, "allowprinting");
					stored.limitedtoaccountusers = Value(call, "limitedtoaccountusers");
					stored.showduration = Value(call, "showduration");
					stored.creator = clientID;
					stored.expires = DateTime.Now.AddMinutes(XmlConvert.ToDouble(Value(call, "duration_minutes")));
					string id = Guid.NewGuid().ToString();
					this.rennomexes[id] = stored;
					return id;

				case "RetrieveRennomex":
					string fileID = Value(call, "fileID");
					StoredRennomex found;
					if (!this.rennomexes.TryGetValue(fileID, out found) || found.expires <= DateTime.Now)
					{
						this.rennomexes.Remove(fileID);
						throw new Exception("Sorry the Rennomex that you are trying to retrieve has expired and has been deleted.");
					}
					if (found.limitedtoaccountusers == "True" && found.creator != clientID)
					{
						throw new Exception("Sorry, you do not have access to open this rennomex.");
					}
					string timeleft = found.showduration == "True" ? Math.Ceiling((found.expires - DateTime.Now).TotalMinutes) + " minutes" : string.Empty;
					return "<data>" + SecurityElement.Escape(found.payload) + "</data><allowprinting>" + SecurityElement.Escape(found.allowprinting) + "</allowprinting><timeleft>" + timeleft + "</timeleft>";

				case "CheckForNewerRelease":
					return XmlConvert.ToString(new Version(Value(call, "client_version")) >= this.newestRelease);

				case "GetRennomexBalance":
					int balance;
					lock (balances)
					{
						balances.TryGetValue(clientID, out balance);
					}
					return "<balance>" + balance + "</balance>";
			}
			throw new Exception("Unknown operation " + call.LocalName);
		}
	}
}
