using System;
using System.Diagnostics;
using System.IO;

namespace JohnnyCarnage.Tests.Game
{
    /// <summary>
    /// Runs the game as the README starts it (the built program, commands on standard input) with
    /// its own save folder, and gives what it printed and its exit code.
    /// </summary>
    public class GameRun : IDisposable
    {
        public GameRun()
        {
            SaveDir = Path.Combine(Path.GetTempPath(), "jc-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SaveDir);
        }

        public string SaveDir { get; private set; }
        public string Output { get; private set; }
        public int ExitCode { get; private set; }

        /// <summary>Plays the commands (one a line) from the start of the program to its end.</summary>
        public string Play(string commands, int seed = 1)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "JohnnyCarnage.dll") + "\"");
            start.WorkingDirectory = AppContext.BaseDirectory;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.Environment["QUASAR_SAVE_DIR"] = SaveDir;
            start.Environment["QUASAR_SEED"] = seed.ToString();
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(commands.Replace(";", "\n"));
                process.StandardInput.Close();
                string errors = null;
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) errors += e.Data + "\n"; };
                process.BeginErrorReadLine();
                Output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                    process.Kill();
                process.WaitForExit();
                ExitCode = process.ExitCode;
                Output += errors;
            }
            return Output;
        }

        /// <summary>The last screen printed (from its last status line on).</summary>
        public string LastScreen
        {
            get { return Output.Substring(Math.Max(0, Output.LastIndexOf("== frame", StringComparison.Ordinal))); }
        }

        public void Dispose()
        {
            Directory.Delete(SaveDir, true);
        }
    }
}
