using System;
using System.Security.Cryptography;
using System.Text;

// Helpers ZDatabase calls: UTF-8 text, AES with the store's own key, number parsing with defaults
// (in the current culture, as ZDatabase writes them).
public static class ZDatabaseExtensions
{
	static readonly byte[] Key = Encoding.ASCII.GetBytes("ZDatabase.Store.Key.0123456789AB");
	static readonly byte[] IV = Encoding.ASCII.GetBytes("ZDatabase.IV.016");

	public static byte[] UnityStringToBytes(this string s) {
		return Encoding.UTF8.GetBytes(s ?? string.Empty);
	}
	public static string UnityBytesToString(this byte[] b) {
		return b == null ? string.Empty : Encoding.UTF8.GetString(b);
	}

	public static byte[] EncryptWithAES(this byte[] data) {
		using (Aes aes = Aes.Create()) {
			aes.Key = Key;
			return aes.EncryptCbc(data ?? new byte[0], IV);
		}
	}
	public static byte[] DecryptWithAES(this byte[] data) {
		using (Aes aes = Aes.Create()) {
			aes.Key = Key;
			return aes.DecryptCbc(data, IV);
		}
	}

	public static int ToInt(this string s, int defaultValue) {
		int v;
		return int.TryParse(s, out v) ? v : defaultValue;
	}
	public static long ToLong(this string s, long defaultValue) {
		long v;
		return long.TryParse(s, out v) ? v : defaultValue;
	}
	public static float ToFloat(this string s, float defaultValue = 0f) {
		float v;
		return float.TryParse(s, out v) ? v : defaultValue;
	}
	// ZDatabase writes bools as "1" and "0".
	public static bool ToBool(this string s, bool defaultValue) {
		switch (s == null ? null : s.Trim()) {
			case "1": return true;
			case "0": return false;
		}
		return defaultValue;
	}

	public static string ToStringSerial(this Guid g) {
		return g.ToString("N");
	}
	public static Guid? GuidNullableFromSerialString(this string s) {
		Guid g;
		return Guid.TryParse(s, out g) ? g : (Guid?)null;
	}
}
