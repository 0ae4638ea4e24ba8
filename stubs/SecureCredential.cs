// Stand-in for Routines.Utils.SecureCredential: a credential held in a SecureString that is
// decrypted into a char array only while it is used.
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Routines.Utils
{
	public sealed class SecureCredential
	{
		private readonly SecureString _credential = new SecureString();

		public SecureCredential(string credential)
		{
			foreach (char c in credential)
			{
				_credential.AppendChar(c);
			}

			_credential.MakeReadOnly();
		}

		/// <summary>
		/// The caller wipes the array with ClearDecryptedCredential once it is done with it.
		/// </summary>
		public char[] GetDecryptedCredential()
		{
			IntPtr buffer = Marshal.SecureStringToGlobalAllocUnicode(_credential);
			try
			{
				var chars = new char[_credential.Length];
				Marshal.Copy(buffer, chars, 0, chars.Length);
				return chars;
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(buffer);
			}
		}

		public static void ClearDecryptedCredential(char[] credential) =>
			Array.Clear(credential, 0, credential.Length);
	}
}
