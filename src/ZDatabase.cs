/*
 * Stores typed values in Unity PlayerPrefs under string keys, either as plain text or as
 * AES-encrypted bytes kept as Base64 strings. Every typed overload turns its value into a string
 * or byte array and passes it to a few base writers, which call PlayerPrefs.SetString and then
 * PlayerPrefs.Save. Readers reverse that path and treat a missing key as an empty string or null.
 * Vectors are split across one key per component, named by prefixing the field name, and
 * RemoveField knows those prefixes, so one call clears a whole vector. Plain and encrypted fields
 * share one key space, so a field must be read back with the same family of methods that wrote it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

public static class ZDatabase
{
	/// <summary>
	/// Joins a prefix and a field name; with PrefixV2 and field "pos" it yields the key "V2_pos".
	/// </summary>
	private const string STR_PrefixFormat = "{0}{1}";
	/// <summary>
	/// Per-component key prefixes: x goes under V1_, y under V2_, z under V3_ and w under V4_, for
	/// both plain and encrypted vectors.
	/// </summary>
	private const string PrefixV1 = "V1_";
	private const string PrefixV2 = "V2_";
	private const string PrefixV3 = "V3_";
	private const string PrefixV4 = "V4_";
	/// <summary>
	/// RemoveField also clears keys built with these two prefixes when the bare field name is
	/// absent.
	/// </summary>
	private const string PrefixT2DHeight = "T2DH_";
	private const string PrefixT2DWidth = "T2DW_";

	#region Encrypted
	/// <summary>
	/// A null or empty string is not encrypted; it deletes the field instead, so a later read gets
	/// the missing-key result.
	/// </summary>
	public static void WriteEnc(string fieldName, string value) {
		if (!string.IsNullOrEmpty(value))
			WriteEnc(fieldName, value.UnityStringToBytes());
		else
			RemoveField(fieldName);
	}
	/// <summary>
	/// Converts all values first and hands them to the byte-dictionary overload, which saves once
	/// for the whole batch; an entry with an empty key is not written.
	/// </summary>
	public static void WriteEnc(Dictionary<string, string> fields) {
		if (fields == null || fields.Count == 0)
			return;
		Dictionary<string, byte[]> byteDict = new Dictionary<string, byte[]>();
		foreach (var fieldName in fields.Keys) {
			if (!string.IsNullOrEmpty(fieldName))
				byteDict.Add(fieldName, fields[fieldName].UnityStringToBytes());
			else
				RemoveField(fieldName);
		}
		WriteEnc(byteDict);
	}
	/// <summary>
	/// Encrypts the raw bytes and stores the ciphertext as Base64 because PlayerPrefs holds only
	/// strings, then saves at once.
	/// </summary>
	public static void WriteEnc(string fieldName, byte[] value) {
		PlayerPrefs.SetString(fieldName, Convert.ToBase64String(value.EncryptWithAES()));
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Sets every key before a single PlayerPrefs.Save, so a vector's components are flushed
	/// together; a null or empty dictionary does nothing.
	/// </summary>
	public static void WriteEnc(Dictionary<string, byte[]> fields) {
		if (fields == null || fields.Count == 0)
			return;
		foreach (var fieldName in fields.Keys)
			PlayerPrefs.SetString(fieldName, Convert.ToBase64String(fields[fieldName].EncryptWithAES()));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Numbers are stored as their text form through the string overload; for example 42 becomes
	/// "42" before encryption.
	/// </summary>
	public static void WriteEnc(string fieldName, int value) {
		WriteEnc(fieldName, value.ToString().Trim());
	}
	public static void WriteEnc(string fieldName, long value) {
		WriteEnc(fieldName, value.ToString().Trim());
	}
	public static void WriteEnc(string fieldName, float value) {
		WriteEnc(fieldName, value.ToString().Trim());
	}
	/// <summary>
	/// Writes x and y as two separate encrypted fields; for field "pos" the keys are "V1_pos" and
	/// "V2_pos", and "pos" itself is never set.
	/// </summary>
	public static void WriteEnc(string fieldName, Vector2 value) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add(string.Format(STR_PrefixFormat, PrefixV1, fieldName), value.x.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV2, fieldName), value.y.ToString().Trim());
		WriteEnc(fields);
	}
	public static void WriteEnc(string fieldName, Vector3 value) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add(string.Format(STR_PrefixFormat, PrefixV1, fieldName), value.x.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV2, fieldName), value.y.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV3, fieldName), value.z.ToString().Trim());
		WriteEnc(fields);
	}
	public static void WriteEnc(string fieldName, Vector4 value) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add(string.Format(STR_PrefixFormat, PrefixV1, fieldName), value.x.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV2, fieldName), value.y.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV3, fieldName), value.z.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV4, fieldName), value.w.ToString().Trim());
		WriteEnc(fields);
	}
	/// <summary>
	/// Booleans are stored as the integer text "1" or "0" through the int overload.
	/// </summary>
	public static void WriteEnc(string fieldName, bool value) {
		WriteEnc(fieldName, value ? 1 : 0);
	}

	/// <summary>
	/// Goes through the string overload, so whatever ToStringSerial returns is encrypted like any
	/// other text.
	/// </summary>
	public static void WriteEnc(string fieldName, Guid value) {
		WriteEnc(fieldName, value.ToStringSerial());
	}

	/// <summary>
	/// Returns null when the key is absent; otherwise it reverses WriteEnc by decoding the Base64
	/// first and then decrypting.
	/// </summary>
	public static byte[] ReadEncBytes(string fieldName) {
		return PlayerPrefs.HasKey(fieldName) ? Convert.FromBase64String(PlayerPrefs.GetString(fieldName)).DecryptWithAES() : null;
	}
	/// <summary>
	/// The HasKey check keeps UnityBytesToString from being called on the null that ReadEncBytes
	/// returns for a missing key, so a missing field reads as an empty string.
	/// </summary>
	public static string ReadEncString(string fieldName) {
		return (PlayerPrefs.HasKey(fieldName)) ? ReadEncBytes(fieldName).UnityBytesToString() : string.Empty;
	}
	/// <summary>
	/// A missing field reaches ToInt as an empty string together with defaultValue.
	/// </summary>
	public static int ReadEncInt(string fieldName, int defaultValue) {
		return ReadEncString(fieldName).ToInt(defaultValue);
	}
	public static long ReadEncLong(string fieldName, long defaultValue) {
		return ReadEncString(fieldName).ToLong(defaultValue);
	}
	public static float ReadEncFloat(string fieldName, float defaultValue) {
		return ReadEncString(fieldName).ToFloat(defaultValue);
	}
	/// <summary>
	/// If either component key is missing or empty, the whole vector falls back to (0,0) rather
	/// than mixing a stored value with a default.
	/// </summary>
	public static Vector2 ReadEncVector2(string fieldName) {
		string sx = ReadEncString(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
		string sy = ReadEncString(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
		return (string.IsNullOrEmpty(sx) || string.IsNullOrEmpty(sy)) ? default(Vector2) : new Vector2(sx.ToFloat(), sy.ToFloat());
	}
	public static Vector3 ReadEncVector3(string fieldName) {
		string sx = ReadEncString(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
		string sy = ReadEncString(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
		string sz = ReadEncString(string.Format(STR_PrefixFormat, PrefixV3, fieldName));
		return (string.IsNullOrEmpty(sx) || string.IsNullOrEmpty(sy) || string.IsNullOrEmpty(sz))
			? default(Vector3) : new Vector3(sx.ToFloat(), sy.ToFloat(), sz.ToFloat());
	}
	public static Vector4 ReadEncVector4(string fieldName) {
		string sx = ReadEncString(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
		string sy = ReadEncString(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
		string sz = ReadEncString(string.Format(STR_PrefixFormat, PrefixV3, fieldName));
		string sw = ReadEncString(string.Format(STR_PrefixFormat, PrefixV4, fieldName));
		return (string.IsNullOrEmpty(sx) || string.IsNullOrEmpty(sy) || string.IsNullOrEmpty(sz) || string.IsNullOrEmpty(sw))
			? default(Vector4) : new Vector4(sx.ToFloat(), sy.ToFloat(), sz.ToFloat(), sw.ToFloat());
	}
	/// <summary>
	/// Reads back the "1" or "0" text written by the bool writer.
	/// </summary>
	public static bool ReadEncBool(string fieldName, bool defaultValue) {
		return ReadEncString(fieldName).ToBool(defaultValue);
	}

	/// <summary>
	/// A missing field passes an empty string to GuidNullableFromSerialString.
	/// </summary>
	public static Guid? ReadEncGuid(string fieldName) {
		return ReadEncString(fieldName).GuidNullableFromSerialString();
	}
	#endregion

	#region Decrypted

	/// <summary>
	/// Writes the text unchanged; a null or empty value removes the field instead, so this overload
	/// never stores an empty string.
	/// </summary>
	public static void Write(string fieldName, string value) {
			
		if (!string.IsNullOrEmpty(value))
		{
			PlayerPrefs.SetString(fieldName, value);
			PlayerPrefs.Save();
		}
		else {
			RemoveField(fieldName);
		}
	}
	/// <summary>
	/// Unlike the single-field overload, an empty value in the dictionary is stored as is rather
	/// than removing its key; all keys are saved by one PlayerPrefs.Save.
	/// </summary>
	public static void Write(Dictionary<string, string> fields) {
		if (fields == null || fields.Count == 0)
			return;
		foreach (var fieldName in fields.Keys) {
			if (!string.IsNullOrEmpty(fieldName))
				PlayerPrefs.SetString(fieldName, fields[fieldName]);
			else 
				RemoveField(fieldName);
		}
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Stores bytes as Base64 text. An empty array encodes to "" and so removes the field, after
	/// which ReadBytes returns null; a null array makes Convert.ToBase64String throw
	/// ArgumentNullException.
	/// </summary>
	public static void Write(string fieldName, byte[] value) {
		Write(fieldName, Convert.ToBase64String(value));
	}
	/// <summary>
	/// Converts each array to Base64 and delegates to the string-dictionary writer, so the batch is
	/// saved once.
	/// </summary>
	public static void Write(Dictionary<string, byte[]> fields) {
		if (fields == null || fields.Count == 0)
			return;
		Dictionary<string, string> stringDict = new Dictionary<string, string>();
		foreach (var fieldName in fields.Keys) {
			if (!string.IsNullOrEmpty(fieldName))
				stringDict.Add(fieldName, Convert.ToBase64String(fields[fieldName]));
			else
				RemoveField(fieldName);
		}
		Write(stringDict);
	}

	public static void Write(string fieldName, int value) {
		Write(fieldName, value.ToString().Trim());
	}
	public static void Write(string fieldName, float value) {
		Write(fieldName, value.ToString().Trim());
	}
	/// <summary>
	/// Uses the same key layout as the encrypted vector writer, but the component values are stored
	/// as plain text.
	/// </summary>
	public static void Write(string fieldName, Vector2 value) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add(string.Format(STR_PrefixFormat, PrefixV1, fieldName), value.x.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV2, fieldName), value.y.ToString().Trim());
		Write(fields);
	}
	public static void Write(string fieldName, Vector3 value) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add(string.Format(STR_PrefixFormat, PrefixV1, fieldName), value.x.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV2, fieldName), value.y.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV3, fieldName), value.z.ToString().Trim());
		Write(fields);
	}
	public static void Write(string fieldName, Vector4 value) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		fields.Add(string.Format(STR_PrefixFormat, PrefixV1, fieldName), value.x.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV2, fieldName), value.y.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV3, fieldName), value.z.ToString().Trim());
		fields.Add(string.Format(STR_PrefixFormat, PrefixV4, fieldName), value.w.ToString().Trim());
		Write(fields);
	}
	public static void Write(string fieldName, bool value) {
		Write(fieldName, value ? 1 : 0);
	}

	public static void Write(string fieldName, Guid value) {
		Write(fieldName, value.ToStringSerial());
	}

	/// <summary>
	/// Empty text, which includes a missing key, yields null rather than an empty array.
	/// </summary>
	public static byte[] ReadBytes(string fieldName) {
		var b64 = ReadString(fieldName);
		return (!string.IsNullOrEmpty(b64)) ? Convert.FromBase64String(b64) : null;
	}
	/// <summary>
	/// The HasKey check makes a missing key read as string.Empty instead of relying on the
	/// GetString default.
	/// </summary>
	public static string ReadString(string fieldName) {
		return (PlayerPrefs.HasKey(fieldName)) ? PlayerPrefs.GetString(fieldName) : string.Empty;
	}
	public static int ReadInt(string fieldName, int defaultValue) {
		return ReadString(fieldName).ToInt(defaultValue);
	}
	public static float ReadFloat(string fieldName, float defaultValue) {
		return ReadString(fieldName).ToFloat(defaultValue);
	}
	/// <summary>
	/// Missing components fall back to the zero vector, as in the encrypted reader.
	/// </summary>
	public static Vector2 ReadVector2(string fieldName) {
		string sx = ReadString(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
		string sy = ReadString(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
		return (string.IsNullOrEmpty(sx) || string.IsNullOrEmpty(sy)) ? default(Vector2) : new Vector2(sx.ToFloat(), sy.ToFloat());
	}
	public static Vector3 ReadVector3(string fieldName) {
		string sx = ReadString(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
		string sy = ReadString(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
		string sz = ReadString(string.Format(STR_PrefixFormat, PrefixV3, fieldName));
		return (string.IsNullOrEmpty(sx) || string.IsNullOrEmpty(sy) || string.IsNullOrEmpty(sz))
			? default(Vector3) : new Vector3(sx.ToFloat(), sy.ToFloat(), sz.ToFloat());
	}
	public static Vector4 ReadVector4(string fieldName) {
		string sx = ReadString(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
		string sy = ReadString(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
		string sz = ReadString(string.Format(STR_PrefixFormat, PrefixV3, fieldName));
		string sw = ReadString(string.Format(STR_PrefixFormat, PrefixV4, fieldName));
		return (string.IsNullOrEmpty(sx) || string.IsNullOrEmpty(sy) || string.IsNullOrEmpty(sz) || string.IsNullOrEmpty(sw))
			? default(Vector4) : new Vector4(sx.ToFloat(), sy.ToFloat(), sz.ToFloat(), sw.ToFloat());
	}
	public static bool ReadBool(string fieldName, bool defaultValue) {
		return ReadString(fieldName).ToBool(defaultValue);
	}

	public static Guid? ReadGuid(string fieldName) {
		return ReadString(fieldName).GuidNullableFromSerialString();
	}
	#endregion


	/// <summary>
	/// A key stored under the bare name is deleted and nothing else is touched; only when it is
	/// absent are the prefixed component keys tried. For field "pos" written as a Vector3, "pos"
	/// does not exist, so "V1_pos", "V2_pos" and "V3_pos" are deleted, and the V4_, T2DW_ and T2DH_
	/// lookups find nothing.
	/// </summary>
	public static void RemoveField(string fieldName) {
		if (PlayerPrefs.HasKey(fieldName))
			PlayerPrefs.DeleteKey(fieldName);
		else {
			RemoveComboField(string.Format(STR_PrefixFormat, PrefixV1, fieldName));
			RemoveComboField(string.Format(STR_PrefixFormat, PrefixV2, fieldName));
			RemoveComboField(string.Format(STR_PrefixFormat, PrefixV3, fieldName));
			RemoveComboField(string.Format(STR_PrefixFormat, PrefixV4, fieldName));
			RemoveComboField(string.Format(STR_PrefixFormat, PrefixT2DWidth, fieldName));
			RemoveComboField(string.Format(STR_PrefixFormat, PrefixT2DHeight, fieldName));
		}
	}
	/// <summary>
	/// Deletes only when the key exists, so RemoveField can try every prefix without knowing which
	/// ones were written.
	/// </summary>
	private static void RemoveComboField(string fieldName) {
		if (PlayerPrefs.HasKey(fieldName))
			PlayerPrefs.DeleteKey(fieldName);
	}
	/// <summary>
	/// Clears every PlayerPrefs key, not just the ones written through this class.
	/// </summary>
	public static void RemoveAllFields() {
		PlayerPrefs.DeleteAll();
	}
}
