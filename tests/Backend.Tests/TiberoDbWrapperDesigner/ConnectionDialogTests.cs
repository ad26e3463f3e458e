/*
 * Runs the ConnectionDialog example under mono inside a virtual X display, passing a data source,
 * user, password and schema on the command line. It then reads the program's printed output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Backend.Tests
{
    public class ConnectionDialogTests
    {
        [Fact]
        public void TypingIntoTheTiberoControlFillsTheConnectionWithoutShowingThePassword()
        {
            // The path climbs five levels from the test output directory to the repository's
            // example build.
            var exe = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../example/ConnectionDialog/bin/Debug/net48/ConnectionDialog.exe"));
            var start = new ProcessStartInfo("xvfb-run", new[] { "-a", "mono", exe, "--type", "tbhost,8629,tibero", "sys", "secret", "SYS" })
            {
                RedirectStandardOutput = true,
            };
            using var process = Process.Start(start)!;
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            // The expected connection line lists provider, data source, user and schema, with no
            // password field.
            Assert.Contains("Connection: Provider=tbprov.Tbprov.6;DataSource=tbhost,8629,tibero;User ID=sys;Schema=SYS\n", output);
            Assert.Contains("Complete: True\n", output);
            Assert.Contains("Complete without a user: False\n", output);
        }
    }
}
