/*
 * Encrypts UTF-8 text under a password into Base64 and decrypts it back. Both methods build the
 * TripleDES key and IV the same way from the password, so text round-trips only when both are
 * given the same password. Decryption reports failure as an empty string rather than an exception.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Selrotia.NetSoul.Core
{
	internal class PassEncrypter
	{
		internal string EncryptMessage(string plainMessage, string password)
		{
			TripleDESCryptoServiceProvider TripleDes = new TripleDESCryptoServiceProvider();
			TripleDes.IV =  new byte[8];

			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[0] );
			// Derives a 128-bit key from the password through MD5. DecryptMessage repeats this
			// exact call, so the two must change together.
			TripleDes.Key = pdb.CryptDeriveKey("RC2", "MD5", 128, new byte[8]);
						
			System.IO.MemoryStream stmCrypt = new System.IO.MemoryStream(plainMessage.Length * 2);
			CryptoStream EncStreamCrypt = new CryptoStream(stmCrypt, TripleDes.CreateEncryptor(), CryptoStreamMode.Write );

			//Get the byte sequence from the string
			byte[] encodedBytes = Encoding.UTF8.GetBytes(plainMessage);

			EncStreamCrypt.Write(encodedBytes,0,encodedBytes.Length);

			// Pads and writes the last block; without it the final partial block would never reach
			// stmCrypt.
			EncStreamCrypt.FlushFinalBlock();

			//Get the bytes from stmCrypt
			byte[] dataBytes = new byte[stmCrypt.Length];
			stmCrypt.Position = 0;
			stmCrypt.Read(dataBytes,0,(int)stmCrypt.Length);

			EncStreamCrypt.Close();
			
			return Convert.ToBase64String(dataBytes);
		}

		internal string DecryptMessage(string encryptedBase64, string password)
		{
			try
			{
				TripleDESCryptoServiceProvider TripleDes = new TripleDESCryptoServiceProvider();

				TripleDes.IV = new byte[8];
				PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[0] );
				TripleDes.Key = pdb.CryptDeriveKey("RC2", "MD5", 128, new byte[8]);

				byte[] toDecrypt = Convert.FromBase64String(encryptedBase64);

				System.IO.MemoryStream stmDecrypt = new System.IO.MemoryStream(encryptedBase64.Length);
				CryptoStream DecStreamCrypt = new CryptoStream( stmDecrypt, TripleDes.CreateDecryptor(), CryptoStreamMode.Write );

				DecStreamCrypt.Write(toDecrypt,0,toDecrypt.Length);
				//Always flush at the end 
				DecStreamCrypt.FlushFinalBlock();

				byte[] data = new byte[stmDecrypt.Length];
				stmDecrypt.Position =0;
				stmDecrypt.Read(data,0,(int)stmDecrypt.Length);

				DecStreamCrypt.Close();

				return  Encoding.UTF8.GetString(data);
			} 
			catch(Exception)
			{
				// Any failure, such as invalid Base64 or bad padding, returns an empty string,
				// which looks the same as decrypting an empty message.
				return string.Empty;
			}
		}
	}
}
