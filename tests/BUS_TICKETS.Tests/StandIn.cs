/*
 * Starts a register process for one test through bash, gives it a fresh, unique port path under
 * the temp directory, and removes both in Dispose. The constructor finds the stubs folder by
 * walking up from the test binaries. Shell runs each command and returns its trimmed output,
 * throwing when the exit code is not zero.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BUS_TICKETS.Tests
{
    /// <summary>
    /// A serial port on a path of its own with the register stand-in behind it, started by
    /// stubs/register.sh; aCommand puts another shell command there instead.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly string mPid;

        public StandIn(string aCommand = "")
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "register.sh")))
                root = Path.GetDirectoryName(root);
            PortName = Path.Combine(Path.GetTempPath(), "bus-tickets-" + Guid.NewGuid().ToString("N"));
            // The script's output is taken as the process id that Dispose later kills.
            mPid = Shell(String.Format("\"{0}/stubs/register.sh\" \"{1}\" \"{2}\"", root, PortName, aCommand));
        }

        public string PortName { get; private set; }

        public void Dispose()
        {
            Shell("kill " + mPid + "; rm -f " + PortName);
        }

        private static string Shell(string aCommand)
        {
            ProcessStartInfo info = new ProcessStartInfo("bash", "-c '" + aCommand + "'");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                // Output is read to the end before waiting, so a full pipe cannot stall the child
                // process while this method waits for it to exit.
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(aCommand + " failed");
                return output;
            }
        }
    }
}
