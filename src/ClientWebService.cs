/*
 * Calls a SOAP web service through a SoapHttpClientProtocol subclass whose endpoint URL comes from
 * an app setting. Each operation method packs its arguments, in order, into an object array,
 * passes it to Invoke with the operation name, and casts the first element of the returned array
 * to its result type. Package travels in a request, while RPackage and RennomexBalance come back
 * in responses; the XML serializer maps their public fields to elements of the same names. The
 * flags in Package and RPackage are strings, not bools, so they are carried as text.
 */
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Rennomex.ClientWebService
{
	[WebServiceBinding(Name="RennomexcomClientWebServiceSoap", Namespace=RennomexcomClientWebService.ServiceNamespace)]
	public class RennomexcomClientWebService : SoapHttpClientProtocol
	{
		public const string ServiceNamespace = "http://www.rennomex.com/";

		// Read once, before the first SoapHttpClientProtocol is built: under Mono that swaps in
		// System.Web's configuration system, which doesn't see the caller's config file.
		private static string configuredUrl = ConfigurationManager.AppSettings["Rennomex.ClientWebService.RennomexcomClientWebService"];

		/// <summary>
		/// Every instance takes the URL that the static initializer read once, so a config change
		/// made after that has no effect on later instances.
		/// </summary>
		public RennomexcomClientWebService()
		{
			this.Url = configuredUrl;
		}

		/// <summary>
		/// Invoke finds the operation by the name string it is given, so that string must match the
		/// method name exactly; renaming the method alone breaks the call.
		/// </summary>
		[SoapDocumentMethod]
		public string RegisterClient(string genuine_clientID)
		{
			// Invoke returns the return value and any out values as an array with the return value
			// first, hence [0] and the cast.
			return (string)this.Invoke("RegisterClient", new object[] {genuine_clientID})[0];
		}

		[SoapDocumentMethod]
		public string CreateRennomex(string genuine_clientID, string clientID, Package package)
		{
			return (string)this.Invoke("CreateRennomex", new object[] {genuine_clientID, clientID, package})[0];
		}

		[SoapDocumentMethod]
		public RPackage RetrieveRennomex(string genuine_clientID, string clientID, string fileID)
		{
			return (RPackage)this.Invoke("RetrieveRennomex", new object[] {genuine_clientID, clientID, fileID})[0];
		}

		[SoapDocumentMethod]
		public bool CheckForNewerRelease(string genuine_clientID, string clientID, string client_version)
		{
			return (bool)this.Invoke("CheckForNewerRelease", new object[] {genuine_clientID, clientID, client_version})[0];
		}

		[SoapDocumentMethod]
		public RennomexBalance GetRennomexBalance(string genuine_clientID, string clientID)
		{
			return (RennomexBalance)this.Invoke("GetRennomexBalance", new object[] {genuine_clientID, clientID})[0];
		}
	}

	/// <summary>
	/// Field names become element names in the SOAP body, so renaming a field changes what is sent;
	/// the test stub reads duration_minutes, payload and the three flags by exactly these names.
	/// </summary>
	public class Package
	{
		public double duration_minutes;
		public string payload;
		public string allowprinting;
		public string limitedtoaccountusers;
		public string showduration;
	}

	/// <summary>
	/// timeleft is text, not a number, so the caller shows whatever the service sends, including an
	/// empty string.
	/// </summary>
	public class RPackage
	{
		public string data;
		public string allowprinting;
		public string timeleft;
	}

	public class RennomexBalance
	{
		public int balance;
	}
}
