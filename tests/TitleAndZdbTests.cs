/*
 * Runs the title, ZDB example and record scenes through HostRun's scripted host and matches the
 * lines they print. ZDatabaseRules then checks ZDatabase in process against PlayerPrefs. Each
 * rules test starts on a new data folder after RemoveAllFields. The round-trip, default,
 * decimal-comma and vector-removal tests read back through the same key names the writes used. Two
 * of them also look at the raw PlayerPrefs entries directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class TitleAndZdbJobs
{
	[Fact] // Job 1
	public void TitleKeepsMusicOffOpensAndClosesSettingsAndStartsThePark()
	{
		string data = HostRun.NewDataDir();
		// Both runs share one data folder, so the music switched off in the first run is still off
		// when the second starts.
		string a = HostRun.Run("Splash", "click MusicOff\nscreen\nclick Setting\nshow settingPanel\nclick Close\nshow settingPanel", data);
		Assert.Contains("audio: off", a);
		Assert.Contains("android: ChaPing", a);
		Assert.Contains("settingPanel: active=true", a);
		Assert.Contains("settingPanel: active=false", a);

		string b = HostRun.Run("Splash", "screen\nclick Start", data);
		Assert.Contains("audio: off", b);
		Assert.Contains("scene: SoloPark", b);
	}

	[Fact] // Job 22
	public void ZdbExampleButtonsShowPlainAndEncryptedValues()
	{
		// The Float1 and Int1 pairs show the encrypted example values as the plain digits
		// reversed, exactly as printed.
		string o = HostRun.Run("ZDBExample", "gui Read String\nscreen\ngui Read Int\nscreen\ngui Read Float\nscreen\ngui Read Vector3\nscreen");
		Assert.Contains("gui: String1: 'This is string 1'", o);
		Assert.Contains("gui: String1Enc: 'This is string 1, encrypted'", o);
		Assert.Contains("gui: Int1: '12345'", o);
		Assert.Contains("gui: Int1Enc: '54321'", o);
		Assert.Contains("gui: Float1: '12345.67'", o);
		Assert.Contains("gui: Float1Enc: '76543.21'", o);
		// The Vector3 text depends on how the host prints floats, so the plain value is captured
		// by pattern, and the encrypted line must match it exactly.
		var plain = Regex.Match(o, @"gui: Vector3: '(\(10.*, 20.*, 30.*\))'");
		Assert.True(plain.Success, o);
		Assert.Contains("gui: Vector3Enc: '" + plain.Groups[1].Value + "'", o);
	}

	[Fact] // Job 23
	public void RecordSceneEndsWithTheThreeReadTimes()
	{
		// After 2010 frames the scene shows all four timings, the last for record 100000.
		string o = HostRun.Run("MaxRecordTest", "frames 2010\nscreen");
		Assert.Matches(@"gui: Adding 100000 Records Time: \d+ ms", o);
		Assert.Matches(@"gui: Reading First Record: \d+ms", o);
		Assert.Matches(@"gui: Reading Middle Record: \d+ms", o);
		Assert.Matches(@"gui: Reading Final Record '100000':  \d+ms", o);
	}
}

public class ZDatabaseRules
{
	public ZDatabaseRules()
	{
		StandIn.Engine.DataPath = HostRun.NewDataDir();
		ZDatabase.RemoveAllFields();
	}

	/// <summary>
	/// This Guid is static, so both round-trip tests in the process write and read the same value.
	/// </summary>
	static readonly Guid G = Guid.NewGuid();

	[Fact]
	public void EachTypeRoundTripsPlain()
	{
		// The non-ASCII é checks that the string survives the store unchanged.
		ZDatabase.Write("s", "héllo");
		ZDatabase.Write("i", -42);
		ZDatabase.Write("f", 12345.67f);
		ZDatabase.Write("b", true);
		ZDatabase.Write("g", G);
		ZDatabase.Write("v2", new Vector2(1.5f, -2f));
		ZDatabase.Write("v3", new Vector3(10, 20, 30));
		ZDatabase.Write("v4", new Vector4(1, 2, 3, 4.25f));
		ZDatabase.Write("bytes", new byte[] { 1, 2, 250 });
		Assert.Equal("héllo", ZDatabase.ReadString("s"));
		Assert.Equal(-42, ZDatabase.ReadInt("i", 0));
		Assert.Equal(12345.67f, ZDatabase.ReadFloat("f", 0f));
		Assert.True(ZDatabase.ReadBool("b", false));
		Assert.Equal(G, ZDatabase.ReadGuid("g"));
		Assert.Equal(new Vector2(1.5f, -2f), ZDatabase.ReadVector2("v2"));
		Assert.Equal(new Vector3(10, 20, 30), ZDatabase.ReadVector3("v3"));
		Assert.Equal(new Vector4(1, 2, 3, 4.25f), ZDatabase.ReadVector4("v4"));
		Assert.Equal(new byte[] { 1, 2, 250 }, ZDatabase.ReadBytes("bytes"));
		// The dictionary overload writes byte fields by name, and bytes2 reads back the same as a
		// single write.
		ZDatabase.Write(new Dictionary<string, byte[]> { ["bytes2"] = new byte[] { 3, 200 } });
		Assert.Equal(new byte[] { 3, 200 }, ZDatabase.ReadBytes("bytes2"));
	}

	[Fact]
	public void EachTypeRoundTripsEncryptedAndIsNotStoredPlain()
	{
		ZDatabase.WriteEnc("s", "héllo");
		ZDatabase.WriteEnc("i", 54321);
		// 1L << 40 is 1 099 511 627 776, past the int range, so the long has to keep its high bits
		// to read back equal.
		ZDatabase.WriteEnc("l", 1L << 40);
		ZDatabase.WriteEnc("f", 76543.21f);
		ZDatabase.WriteEnc("b", false);
		ZDatabase.WriteEnc("g", G);
		ZDatabase.WriteEnc("v2", new Vector2(1.5f, -2f));
		ZDatabase.WriteEnc("v3", new Vector3(10, 20, 30));
		ZDatabase.WriteEnc("v4", new Vector4(1, 2, 3, 4.25f));
		Assert.Equal("héllo", ZDatabase.ReadEncString("s"));
		Assert.Equal(54321, ZDatabase.ReadEncInt("i", 0));
		Assert.Equal(1L << 40, ZDatabase.ReadEncLong("l", 0));
		Assert.Equal(76543.21f, ZDatabase.ReadEncFloat("f", 0f));
		Assert.False(ZDatabase.ReadEncBool("b", true));
		Assert.Equal(G, ZDatabase.ReadEncGuid("g"));
		Assert.Equal(new Vector2(1.5f, -2f), ZDatabase.ReadEncVector2("v2"));
		Assert.Equal(new Vector3(10, 20, 30), ZDatabase.ReadEncVector3("v3"));
		Assert.Equal(new Vector4(1, 2, 3, 4.25f), ZDatabase.ReadEncVector4("v4"));
		// Whatever PlayerPrefs holds under the plain key names is not the plain number or string.
		Assert.DoesNotContain("54321", PlayerPrefs.GetString("i"));
		Assert.NotEqual("héllo", PlayerPrefs.GetString("s"));
	}

	[Fact]
	public void MissingKeysGiveTheDefaults()
	{
		Assert.Equal("", ZDatabase.ReadString("none"));
		Assert.Equal("", ZDatabase.ReadEncString("none"));
		Assert.Equal(7, ZDatabase.ReadInt("none", 7));
		Assert.Equal(7, ZDatabase.ReadEncInt("none", 7));
		Assert.Equal(8L, ZDatabase.ReadEncLong("none", 8));
		Assert.Equal(1.5f, ZDatabase.ReadFloat("none", 1.5f));
		Assert.Equal(1.5f, ZDatabase.ReadEncFloat("none", 1.5f));
		Assert.True(ZDatabase.ReadBool("none", true));
		Assert.True(ZDatabase.ReadEncBool("none", true));
		Assert.Null(ZDatabase.ReadGuid("none"));
		Assert.Null(ZDatabase.ReadEncGuid("none"));
		Assert.Null(ZDatabase.ReadBytes("none"));
		Assert.Equal(default(Vector3), ZDatabase.ReadVector3("none"));
		Assert.Equal(default(Vector4), ZDatabase.ReadEncVector4("none"));

		ZDatabase.Write("s", "x");
		// Writing an empty string leaves no key behind. Reading it back then gives "", like any
		// missing key.
		ZDatabase.Write("s", "");
		Assert.False(PlayerPrefs.HasKey("s"));
	}

	[Fact]
	public void NumbersReadBackUnderADecimalCommaCulture()
	{
		var was = CultureInfo.CurrentCulture;
		try {
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			var v = new Vector3(1.5f, -2.25f, 30);
			ZDatabase.Write("f", 12345.67f);
			ZDatabase.WriteEnc("fe", 76543.21f);
			ZDatabase.Write("v3", v);
			ZDatabase.WriteEnc("v3e", v);
			// Under de-DE, the plain float is stored with a decimal comma as 12345,67, and it
			// still reads back as 12345.67.
			Assert.Equal("12345,67", PlayerPrefs.GetString("f"));
			Assert.Equal(12345.67f, ZDatabase.ReadFloat("f", 0f));
			Assert.Equal(76543.21f, ZDatabase.ReadEncFloat("fe", 0f));
			// The vectors, plain and encrypted, read back equal to what was written under the same
			// culture.
			Assert.Equal(v, ZDatabase.ReadVector3("v3"));
			Assert.Equal(v, ZDatabase.ReadEncVector3("v3e"));
		} finally {
			CultureInfo.CurrentCulture = was;
		}
	}

	[Fact]
	public void RemoveFieldTakesAVectorsParts()
	{
		ZDatabase.Write("v3", new Vector3(1, 2, 3));
		ZDatabase.WriteEnc("v4", new Vector4(1, 2, 3, 4));
		ZDatabase.RemoveField("v3");
		ZDatabase.RemoveField("v4");
		// No V1_ to V4_ entry may remain for either name, whether the vector was written plain or
		// encrypted.
		foreach (var p in new[] { "V1_", "V2_", "V3_", "V4_" }) {
			Assert.False(PlayerPrefs.HasKey(p + "v3"));
			Assert.False(PlayerPrefs.HasKey(p + "v4"));
		}
		// After removal, both vectors read as zero vectors, like missing keys.
		Assert.Equal(default(Vector3), ZDatabase.ReadVector3("v3"));
		Assert.Equal(default(Vector4), ZDatabase.ReadEncVector4("v4"));
	}
}
