// Runs the player as a user would: a fresh process, typed commands, a data folder of its own.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time because InProcess sets a variable for the whole process.
/// </summary>
public sealed class PlayerRun : IDisposable
{
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "slalom-test-" + Guid.NewGuid().ToString("N"));

	// Feeds the commands to the player and returns what it printed.
	public string Play(string commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		start.Environment["SLALOM_DATA_DIR"] = DataDir;
		using (Process p = Process.Start(start))
		{
			// Standard error is drained in the background, so a full error pipe cannot stall the
			// player while standard output is read.
			var error = p.StandardError.ReadToEndAsync();
			// Carriage returns are dropped so that every command ends in a bare newline.
			p.StandardInput.Write(commands.Replace("\r", ""));
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + error.Result;
		}
	}

	// Points the game's storage in this process (for tests that call the game's classes) at the folder.
	public PlayerRun InProcess()
	{
		Environment.SetEnvironmentVariable("SLALOM_DATA_DIR", DataDir);
		return this;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("SLALOM_DATA_DIR", null);
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
	}
}
