using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the built host (Player.dll, copied next to the test assembly) with typed commands; returns its standard output.
static class HostRun
{
	public static string Run(string scene, string commands, string dataDir = null)
	{
		string dll = Path.Combine(Path.GetDirectoryName(typeof(HostRun).Assembly.Location), "Player.dll");
		var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false,
		};
		foreach (var a in new[] { dll, "--data", dataDir ?? NewDataDir(), scene })
			psi.ArgumentList.Add(a);
		using (var p = Process.Start(psi)) {
			var err = p.StandardError.ReadToEndAsync();
			var outp = p.StandardOutput.ReadToEndAsync();
			p.StandardInput.Write(commands.TrimEnd('\n') + "\nquit\n");
			p.StandardInput.Close();
			if (!p.WaitForExit(300000)) { p.Kill(); throw new TimeoutException("host: " + scene); }
			if (p.ExitCode != 0) throw new Exception("host exited " + p.ExitCode + ":\n" + outp.Result + err.Result);
			return outp.Result;
		}
	}

	// SoloPark's output without the bare trick ids UIEditTrick.Update logs every frame.
	public static string Park(string commands, string dataDir = null)
	{
		return Regex.Replace(Run("SoloPark", commands, dataDir).Replace("\r", ""), @"(?m)^\d+\n", "");
	}

	// A data folder whose save holds these values, written through the game's own store: "key=value", "!key=value"
	// encrypted (key names as DB.cs keeps them; dbStartRecover=0 puts the stamina clock long ago).
	public static string Seed(params string[] kv)
	{
		string d = NewDataDir();
		StandIn.Engine.DataPath = d;
		foreach (string s in kv) {
			string[] p = s.Split('=');
			if (p[0][0] == '!') ZDatabase.WriteEnc(p[0].Substring(1), p[1]);
			else ZDatabase.Write(p[0], p[1]);
		}
		PlayerPrefs.Save();
		return d;
	}

	public static string NewDataDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "skate-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}
}
