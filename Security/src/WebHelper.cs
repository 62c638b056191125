/*
 * Helper shared by the pages and tests. Encrypt and Decrypt both run AES through Transform, whose
 * key and IV come from PBKDF2 over the given key and salt. A given text therefore always encrypts
 * to the same Base64 string, and the pages rely on this to compare ciphertexts. The helper also
 * doubles single quotes and sends mail with SmtpClient.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;

public class WebHelper
{
	public static string salt = "webncxk_salt";

	public static string jmmy = "wykq_jmmy";

	public static string Encrypt(string text, string salt, string key)
	{
		return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(text), salt, key, true));
	}

	public string Decrypt(string text, string salt, string key)
	{
		return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(text), salt, key, false));
	}

	private static byte[] Transform(byte[] data, string salt, string key, bool encrypt)
	{
		Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes(salt), 1000);
		using (Aes aes = Aes.Create())
		{
			// PBKDF2 runs 1000 iterations. The first 32 derived bytes become the AES-256 key and
			// the next 16 the IV, so both are fixed for a given key and salt.
			aes.Key = derived.GetBytes(32);
			aes.IV = derived.GetBytes(16);
			using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
			{
				return transform.TransformFinalBlock(data, 0, data.Length);
			}
		}
	}

	public string ConvertSQL(string text)
	{
		return text.Replace("'", "''");
	}

	public bool Send(string from, string to, string subject, string body, string server, string user, string password)
	{
		try
		{
			// The delivery method and pickup directory come from the smtp section of the config
			// file; the server and credentials come from the caller.
			SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
			new SmtpClient(server)
			{
				Credentials = new NetworkCredential(user, password),
				DeliveryMethod = settings.DeliveryMethod,
				PickupDirectoryLocation = settings.SpecifiedPickupDirectory.PickupDirectoryLocation
			}.Send(from, to, subject, body);
			return true;
		}
		catch
		{
			return false;
		}
	}
}
