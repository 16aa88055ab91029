/*
 * Client side of a SOAP web service. Every public call first runs GetClientID, which reads a
 * per-machine ID from the registry or, on first use, registers with the server and stores the ID
 * it gets back. CreateRennomex compresses, encrypts and Base64-encodes a payload before uploading
 * it, and RetrieveRennomex undoes those steps in reverse order, so the two must stay mirrored.
 * Each call builds a new proxy that uses the system default proxy with the current user's
 * credentials. Failures are shown in message boxes, and the caller receives only null or false.
 */
using System;
using Rennomex.ClientWebService;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Net;

namespace Rennomex
{
	public class WebService
	{
		public WebService()
		{
		}
		/// <summary>
		/// Sent with every server call next to the per-machine ID. It is also the argument used to
		/// register a new machine ID.
		/// </summary>
		private static string genuine_clientID = "YOUR-CLIENT-ID";
		
		/// <summary>
		/// Version string the server compares in CheckForNewerRelease.
		/// </summary>
		public static string client_version = "1.1.3504";

		/// <summary>
		/// Result of RetrieveRennomex. The constructor sets printing to false and the strings to
		/// empty, so server fields that are absent leave these defaults.
		/// </summary>
		public class ReturnPackage
		{
			public string data;
			public bool allowprinting;
			public string timeleft;

			public ReturnPackage()
			{
				this.data = string.Empty;
				this.allowprinting = false;
				this.timeleft = string.Empty;
			}
		}

		/// <summary>
		/// Opens the base key for writing, so a newly registered ID can be stored in it. After
		/// showing a message, it returns null if the registry can't be accessed, the server can't
		/// be reached or the ID can't be written.
		/// </summary>
		public static string GetClientID()
		{
			RegistryKey key;
			string clientId;

			try 
			{
				key = Registry.LocalMachine.OpenSubKey(RegistryForm.RegPath,true);
				if (key == null)
				{
					key = Registry.LocalMachine.CreateSubKey(RegistryForm.RegPath);
				}
				clientId = (string)key.GetValue("clientID");
			} 
			catch(Exception ex) 
			{
				MessageBox.Show("Unable to read/write to the registry, please review your registry premissions. You may need to contact techical support at www.rennomex.com." + ex.Message, "Unable to read/write to the registry", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}

			// A missing ID means this machine hasn't registered yet. The server issues an ID, and
			// saving it lets later calls reuse it instead of registering again.
			if (clientId == null)
			{
				try 
				{
					RennomexcomClientWebService clientWebService = new RennomexcomClientWebService();
					clientWebService.Proxy = WebProxy.GetDefaultProxy();
					clientWebService.Proxy.Credentials = CredentialCache.DefaultCredentials;
					clientId = clientWebService.RegisterClient(genuine_clientID); 
				}
				catch (System.Exception ex) 
				{
					// Exceptions are recognised by their exact message text. Any other wording
					// falls through to the generic box that shows ex.Message.
					if (ex.Message == "The underlying connection was closed: Unable to connect to the remote server.")
					{
						MessageBox.Show("The underlying connection was closed: Unable to connect to the remote server.\nThis is probably due to either your firewall blocking the remote connection or your Internet connection is not working properly.", "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(ex.Message, "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					// The failure paths close the key themselves because they skip the Close at
					// the end of the method.
					key.Close();
					return null;
				}
				
				try 
				{
					key.SetValue("clientID",clientId); 
				}
				catch(Exception ex) 
				{
					MessageBox.Show("Unable to write clientID to the registry, please review your registry premissions." + ex.Message, "Unable to write to the registry.", MessageBoxButtons.OK, MessageBoxIcon.Error);
					key.Close();
					return null;
				}
			}		
			key.Close();
			return clientId;
		}

		/// <summary>
		/// Returns the server's ID for the new item, or null if the client ID, compression,
		/// encryption or upload fails. Each failure is shown to the user first.
		/// </summary>
		public static string CreateRennomex(double duration_minutes, string payload, bool allowprinting, bool limitaccess, bool showexpire)
		{
			string myclientId = WebService.GetClientID();

			if (myclientId != null)
			{
				byte[] compress_data;
				try 
				{
					// The payload order is UTF-8 and BZip2, then DES, then Base64, so the binary
					// result fits in a string field of the package.
					compress_data = Rennomex.Compression.CompressString(payload);
				}
				catch(Exception e) 
				{
					System.Windows.Forms.MessageBox.Show(e.Message + ". You may need to contact technical support at www.rennomex.com.", "Unable to compress the file contents", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}

				byte[] encripted_data;
				string encripted_string;
				try 
				{
					encripted_data = Rennomex.Encription.Encript(compress_data);
					encripted_string = System.Convert.ToBase64String(encripted_data);
				}
				catch(Exception e) 
				{
					System.Windows.Forms.MessageBox.Show(e.Message + ". You may need to contact technical support at www.rennomex.com.", "Unable to encripted the file contents", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}

				string rennomex_id = null;
				try 
				{
					RennomexcomClientWebService clientWebService = new RennomexcomClientWebService();
					clientWebService.Proxy = WebProxy.GetDefaultProxy();
					clientWebService.Proxy.Credentials = CredentialCache.DefaultCredentials;

					// The flags are sent as bool.ToString text, "True" or "False".
					// RetrieveRennomex later compares allowprinting against that exact text.
					Package package = new Package();
					package.duration_minutes = duration_minutes;
					package.payload = encripted_string;
					package.allowprinting= allowprinting.ToString();
					package.limitedtoaccountusers= limitaccess.ToString();
					package.showduration = showexpire.ToString();

					rennomex_id = clientWebService.CreateRennomex(genuine_clientID, myclientId, package);
				}
				catch (System.Exception ex) 
				{
					// A server fault reporting an expired trial or a zero balance opens a
					// dedicated dialog instead of a message box. The method still returns null.
					if (ex.Message == "Server was unable to process request. --> TestDrive has expired")
					{
						TestDriveExpireDialog expire_dialog = new TestDriveExpireDialog();
						expire_dialog.ShowDialog();
					}
					else if (ex.Message == "Server was unable to process request. --> Sorry no action can be completed because your account balance is ZERO.")
					{
						ZeroBalanceDialog balance_dialog = new ZeroBalanceDialog();
						balance_dialog.ShowDialog();
					}
					else if (ex.Message == "The underlying connection was closed: Unable to connect to the remote server.")
					{
						MessageBox.Show("The underlying connection was closed: Unable to connect to the remote server.\nThis is probably due to either your firewall blocking the remote connection or your internet connection is not working properly.", "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(ex.Message, "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return null;
				}
				return rennomex_id;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Downloads an item by ID and decodes it in the reverse order of CreateRennomex: Base64,
		/// then DES, then BZip2 and UTF-8. It returns null after showing a message for a known
		/// server refusal, a connection failure, or a decrypt or uncompress error.
		/// </summary>
		public static ReturnPackage RetrieveRennomex(string fileID)
		{
			string myclientId = WebService.GetClientID();

			if (myclientId != null)
			{
				RPackage rp = null;

				try 
				{
					RennomexcomClientWebService clientWebService = new RennomexcomClientWebService();
					clientWebService.Proxy = WebProxy.GetDefaultProxy();
					clientWebService.Proxy.Credentials = CredentialCache.DefaultCredentials;
					rp = clientWebService.RetrieveRennomex(genuine_clientID, myclientId, fileID);
				}
				catch (System.Exception ex) 
				{
					if(ex.Message == "Server was unable to process request. --> Sorry the Rennomex that you are trying to retrieve has expired and has been deleted.")
					{
						MessageBox.Show("Sorry the Rennomex that you are trying to retrieve has expired, its content has been deleted and it can no longer be retrieved.", "Rennomex has expired", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else if (ex.Message == "The underlying connection was closed: Unable to connect to the remote server.")
					{
						MessageBox.Show("The underlying connection was closed: Unable to connect to the remote server.\nThis is probably due to either your firewall blocking the remote connection or your internet connection is not working properly.", "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else if (ex.Message == "Server was unable to process request. --> Sorry, you do not have access to open this rennomex.")
					{
						MessageBox.Show("You do not have access to open this rennomex. This rennomex was created with limited access. \nTo access this rennomex, you need to be a user on the account that it was create with.", "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						MessageBox.Show(ex.Message, "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return null;
				}

				// This reverses the Base64 step of CreateRennomex before decryption.
				byte[] encripted_data = Convert.FromBase64String(rp.data);
				byte[] decripted_data;

				try 
				{
					decripted_data = Rennomex.Encription.Decrypt(encripted_data);
				}
				catch(Exception e) 
				{
					System.Windows.Forms.MessageBox.Show(e.Message + ". You may need to contact technical support at www.rennomex.com.", "Unable to decripted the file contents", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}


				string file_content = null;
				try 
				{
					file_content = Rennomex.Compression.UnCompressString(decripted_data);
				}
				catch(Exception e) 
				{
					System.Windows.Forms.MessageBox.Show(e.Message + ". You may need to contact technical support at www.rennomex.com.", "Unable to uncompress the file contents", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}

				ReturnPackage rpackage = new ReturnPackage();
				rpackage.data = file_content;
				// Printing is enabled only for the exact text "True", which is what bool.ToString
				// produced on upload. Any other value, including "true", leaves it false.
				if (rp.allowprinting != null &&  rp.allowprinting.Equals("True"))
				{
					rpackage.allowprinting = true;
				}
				// A null or empty time left keeps the default empty string.
				if (rp.timeleft != null && rp.timeleft != string.Empty)
				{
					rpackage.timeleft = rp.timeleft;
				}

				return rpackage;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the server's answer for client_version. It also returns false when the client ID
		/// or the call fails, so a failure looks the same as a false answer.
		/// </summary>
		public static bool CheckForNewerRelease()
		{
			string myclientId = WebService.GetClientID();

			if (myclientId != null)
			{
				bool isUpToDate = false;
				try 
				{
					RennomexcomClientWebService clientWebService = new RennomexcomClientWebService();
					clientWebService.Proxy = WebProxy.GetDefaultProxy();
					clientWebService.Proxy.Credentials = CredentialCache.DefaultCredentials;
					isUpToDate = clientWebService.CheckForNewerRelease(genuine_clientID, myclientId, client_version);
				}
				catch (System.Exception ex) 
				{

					if (ex.Message == "The underlying connection was closed: Unable to connect to the remote server.")
					{
						MessageBox.Show("The underlying connection was closed: Unable to connect to the remote server.\nThis is probably due to either your firewall blocking the remote connection or your internet connection is not working properly.", "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(ex.Message, "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return false;
				}

				return isUpToDate;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Returns the account balance object from the server, or null after a failure has been
		/// shown to the user.
		/// </summary>
		public static RennomexBalance GetRennomexBalance()
		{
			string myclientId = WebService.GetClientID();

			if (myclientId != null)
			{
				RennomexBalance balance = null;
				try 
				{
					RennomexcomClientWebService clientWebService = new RennomexcomClientWebService();
					clientWebService.Proxy = WebProxy.GetDefaultProxy();
					clientWebService.Proxy.Credentials = CredentialCache.DefaultCredentials;
					balance = clientWebService.GetRennomexBalance(genuine_clientID, myclientId);
				}
				catch (System.Exception ex) 
				{
					if (ex.Message == "The underlying connection was closed: Unable to connect to the remote server.")
					{
						MessageBox.Show("The underlying connection was closed: Unable to connect to the remote server.\nThis is probably due to either your firewall blocking the remote connection or your internet connection is not working properly.", "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						MessageBox.Show(ex.Message, "Server Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					return null;
				}

				return balance;
			}
			else
			{
				return null;
			}
		}
	}
}
