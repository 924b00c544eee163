/*
 * Hashes a string's ASCII bytes with the given MD5 instance and returns the digest as 32 lowercase
 * hex characters; a null instance gives null.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public static class MD5Extensions
{
	public static string ComputeHash( this MD5 md5, string value ) {
		if( md5 == null ) {
			return null;
		}

		byte[] bytesToHash = Encoding.ASCII.GetBytes(value);
		byte[] md5Result = md5.ComputeHash(bytesToHash);
		
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < md5Result.Length; i++) {
			builder.Append(md5Result[i].ToString("x2"));
		}
		return builder.ToString();
	}
}
