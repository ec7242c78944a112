using System;
using System.Diagnostics;
using System.IO;

namespace UsingDLL32CA.Tests
{
    /// <summary>
    /// Starts the built program as a user does, in a new empty directory where the stand-ins keep their state files.
    /// </summary>
    public class ProgramRun
    {
        /// <summary>
        /// Each instance gets its own temp directory, so tests never share state files.
        /// </summary>
        public string Dir { get; } = Directory.CreateTempSubdirectory("UsingDLL32CA").FullName;

        public string[] Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Dir, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "UsingDLL32CA.dll"));
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // The output is read to the end before waiting, so a full pipe buffer cannot block the
            // child.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // Output ends with a newline, so the last split piece is empty and dropped:
            // "a\r\nb\r\n" on Windows gives ["a","b"].
            return output.Split(Environment.NewLine)[..^1];
        }

        public string PathOf(string file) => Path.Combine(Dir, file);
    }
}
