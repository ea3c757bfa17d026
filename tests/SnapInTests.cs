/*
 * The snap-in's jobs, run as the example host runs them: SnapInPKS on the seeded registry, driven by
 * the host's typed commands, with the stand-in handler and module programs as real processes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using ZenroTo.Common.ControlSnapIn.PKS;
using ZenroTo.Common.ControlSnapIn.Service;
using State = ZenroTo.Common.ControlSnapIn.BaseClasses.HandlerBase.HandlerState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One registry folder of the tests' own for the whole run, seeded by the host's seed step.
    /// </summary>
    public static class TestRegistry
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        static TestRegistry()
        {
            // The registry folder is named by this process's id, e.g. zenroto-tests-4242, and the
            // seeding child inherits the variable, so every run seeds and reads its own copy.
            var registry = Path.Combine(Path.GetTempPath(), "zenroto-tests-" + Process.GetCurrentProcess().Id);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            // Waiting for the seed to exit makes every key exist before the first test opens one;
            // the seed's exit code is not checked.
            Process.Start(Host("seed")).WaitForExit();
        }

        /// <summary>
        /// The example host as a process of its own, started as the README starts it.
        /// </summary>
        public static ProcessStartInfo Host(string arguments)
        {
            // Quoting keeps a folder with spaces as one argument to mono. UseShellExecute false is
            // required for the redirected streams and the EnvironmentVariables change that
            // Console_ends_without_the_complex makes.
            return new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "MmcHost.exe") + "\" " + arguments) { UseShellExecute = false };
        }

        public static RegistryKey Open(string path)
        {
            return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VELVERO\ITS_PKS\" + path);
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls up to 150 times at 100 ms, about 15 seconds. The condition is then asserted
            // once more, so a timeout fails as a false assertion, and a condition that turned true
            // after the last check still passes.
            for (var i = 0; i < 150 && !condition(); i++) Thread.Sleep(100);
            Assert.True(condition());
        }
    }

    public sealed class ConsoleFixture : IDisposable
    {
        public readonly MmcHost.ConsoleHost Host;

        public readonly StringWriter Output = new StringWriter();

        public ConsoleFixture()
        {
            // Touching TestRegistry runs its static constructor, so the registry is seeded before
            // SnapInPKS reads it. If Options is missing, Close on the null result throws and the
            // fixture fails.
            TestRegistry.Open("Options").Close();
            Host = new MmcHost.ConsoleHost(new SnapInPKS(), Output);

            // The handlers' and modules' first lookups of their processes run in the background.
            Host.Execute("show 1");
            // Showing node 0 last leaves the handlers list current. The second of sleep gives the
            // lookups started by both shows time to end before the first test.
            Host.Execute("show 0");
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Ends the stand-in programs the tests left running.
        /// </summary>
        public void Dispose()
        {
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    var commandLine = File.ReadAllText("/proc/" + process.Id + "/cmdline");
                    if (commandLine.Contains(TestRegistry.Folder) && commandLine.Contains("StandIn.exe")) process.Kill();
                }
                catch (Exception)
                {
                    // Not ours, or already gone.
                }
            }
        }
    }

    public class SnapInTests : IClassFixture<ConsoleFixture>
    {
        // The host numbers the view's actions, then its mode menu, then the selection's.
        private const string RunAll = "do 0", RunAuto = "do 1", StopAll = "do 2", SuspendAll = "do 3", ResumeAll = "do 4";
        private const string DefaultIcons = "do 5", ContrastIcons = "do 6";
        /// <summary>
        /// Selection actions start at 7 because the view and its mode menu give seven actions (five
        /// bulk, two icon schemes). One more of either shifts all of these numbers.
        /// </summary>
        private const string Show = "do 7", Run = "do 8", Stop = "do 9", Suspend = "do 10", Resume = "do 11";
        /// <summary>
        /// Row indices of the handlers list, in the order
        /// Handlers_list_shows_enabled_handlers_by_name_with_columns asserts.
        /// </summary>
        private const int Receiver = 0, Sender = 1;

        private readonly MmcHost.ConsoleHost _host;

        /// <summary>
        /// The fixture's writer is shared by every test and only grows, so tests check just its
        /// end.
        /// </summary>
        private readonly StringWriter _output;

        public SnapInTests(ConsoleFixture fixture)
        {
            _host = fixture.Host;
            _output = fixture.Output;
            // xUnit makes a new instance per test, so every test starts on a freshly shown
            // handlers list, even after a test that switched to the modules node.
            _host.Execute("show 0");
        }

        private void Do(params string[] commands)
        {
            // Execute returns false only for quit. A command that throws is caught and printed to
            // the output, so this assertion passes for it.
            foreach (var command in commands) Assert.True(_host.Execute(command));
        }

        private void WaitForState(int row, State state)
        {
            // The list shows a handler's state only through its icon, so the state is read back by
            // comparing the row's icon with the state's icon id.
            TestRegistry.WaitFor(() => _host.View.ResultNodes[row].ImageIndex == IconLoader.GetHandlerIconId(state));
        }

        /// <summary>
        /// Until a started handler publishes its handle, the list shows the state its key last held
        /// and messages go to the handle there.
        /// </summary>
        private static void WaitForPublished(string handler)
        {
            TestRegistry.WaitFor(() =>
                {
                    try
                    {
                        // The published HWND is read as a process id. An id with no process makes
                        // GetProcessById throw ArgumentException, which counts as not yet
                        // published.
                        return !Process.GetProcessById((int) TestRegistry.Open(@"Registration\Handlers\" + handler).GetValue("HWND", 0)).HasExited;
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                });
        }

        [Fact]
        public void Console_loads_after_the_installation_check_and_registers_its_launch()
        {
            var output = new StringWriter();
            var host = new MmcHost.ConsoleHost(new SnapInPKS(), output);
            host.Execute("tree");

            // "tree" prints one "[icon" line for the root and one per child, so 3 means the root
            // and its two nodes.
            Assert.Equal(3, output.ToString().Split('\n').Count(line => line.Contains("[icon")));
            // The host runs inside the test process, so the launch record holds this process's id.
            Assert.Equal(Process.GetCurrentProcess().Id, TestRegistry.Open(@"Options\Client").GetValue("ConsoleProcessId"));

            Assert.False(host.Execute("quit"));
            // quit runs MmcShutdown, which must remove the record again.
            Assert.Null(TestRegistry.Open(@"Options\Client").GetValue("ConsoleProcessId"));
        }

        [Fact]
        public void Console_ends_without_the_complex()
        {
            var start = TestRegistry.Host(string.Empty);
            start.RedirectStandardInput = start.RedirectStandardOutput = true;
            // A new empty registry folder gives this host none of the seeded keys.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            using (var host = Process.Start(start))
            {
                host.StandardInput.Write("tree\nquit\n");
                host.StandardInput.Close();
                // Main writes "> " right after creating the host, so empty output shows the
                // process ended while constructing the snap-in. Output is read to the end before
                // WaitForExit so a full pipe cannot block the child.
                Assert.Equal("", host.StandardOutput.ReadToEnd());
                host.WaitForExit();
                Assert.NotEqual(0, host.ExitCode);
            }
        }

        [Fact]
        public void Handlers_list_shows_enabled_handlers_by_name_with_columns()
        {
            Assert.Equal(4, _host.View.Columns.Count);
            Assert.Equal(new[] { "receiver", "sender" }, _host.View.ResultNodes.Select(node => node.DisplayName.ToLower()));
            Assert.Equal("Приём документов", _host.View.ResultNodes[Receiver].SubItemDisplayNames[2]);
            Assert.NotEqual(_host.View.ResultNodes[Receiver].SubItemDisplayNames[1], _host.View.ResultNodes[Sender].SubItemDisplayNames[1]);
        }

        [Fact]
        public void One_handler_runs_suspends_resumes_shows_and_stops()
        {
            Do("select 1", Run);
            WaitForPublished("Sender");
            WaitForState(Sender, State.Working);

            Do("select 1", Suspend);
            WaitForState(Sender, State.Suspended);
            Do("select 1");
            // Reselecting rebuilds the selection's actions, so Enabled reflects the suspended
            // state. The action is found by its tag rather than its number.
            Assert.False(_host.View.SelectionData.ActionsPaneItems.OfType<Microsoft.ManagementConsole.Action>().Single(a => a.Tag.ToString() == "SuspendAsync").Enabled);
            Do(Resume);
            WaitForState(Sender, State.Working);

            // Show is sent to the running handler before Stop. Nothing is checked for it beyond
            // the command returning true.
            Do("select 1", Show, Stop);
            WaitForState(Sender, State.Stopped);
        }

        [Fact]
        public void Bulk_actions_reach_every_handler_and_run_auto_only_the_automatic_one()
        {
            Do(RunAll);
            WaitForPublished("Receiver");
            WaitForPublished("Sender");
            // Run all again leaves the running handlers alone.
            foreach (var step in new[] { Tuple.Create(RunAll, State.Working), Tuple.Create(SuspendAll, State.Suspended),
                                         Tuple.Create(ResumeAll, State.Working), Tuple.Create(StopAll, State.Stopped) })
            {
                Do(step.Item1);
                WaitForState(Receiver, step.Item2);
                WaitForState(Sender, step.Item2);
            }

            // Run auto must start only the Receiver.
            Do(RunAuto);
            WaitForPublished("Receiver");
            WaitForState(Receiver, State.Working);
            // The fixed wait gives a wrongly started Sender time to show up, since WaitFor can
            // only wait for something to happen.
            Thread.Sleep(1000);
            Assert.Equal(IconLoader.GetHandlerIconId(State.Stopped), _host.View.ResultNodes[Sender].ImageIndex);
            // Stops the Receiver so later tests find both handlers stopped.
            Do(StopAll);
            WaitForState(Receiver, State.Stopped);
        }

        [Fact]
        public void Icon_scheme_switches_between_default_and_contrast()
        {
            var icon = _host.View.ResultNodes[Sender].ImageIndex;
            Do(ContrastIcons);
            // Only the icon of the Sender row is compared; switching back must give the same index
            // as before.
            Assert.NotEqual(icon, _host.View.ResultNodes[Sender].ImageIndex);
            Do(DefaultIcons);
            Assert.Equal(icon, _host.View.ResultNodes[Sender].ImageIndex);
        }

        [Fact]
        public void Property_page_saves_run_mode_and_start_view_to_the_registry()
        {
            var runMode = _host.View.ResultNodes[Sender].SubItemDisplayNames[1];
            Do("select 1", "properties", "set RunMode=Auto", "set StartView=Minimized", "apply");
            Assert.EndsWith("applied: True", _output.ToString().TrimEnd());

            var key = TestRegistry.Open(@"Registration\Handlers\Sender");
            // Auto is stored as Autorun 2 and, as checked below, Manual as 0.
            Assert.Equal(2, key.GetValue("Autorun"));
            // StartView holds the ProcessWindowStyle number, 2 for Minimized.
            Assert.Equal((int) ProcessWindowStyle.Minimized, key.GetValue("StartView"));
            Assert.NotEqual(runMode, _host.View.ResultNodes[Sender].SubItemDisplayNames[1]);

            // Manual and Normal are put back, because the bulk test requires Sender to stay
            // stopped on run auto.
            Do("select 1", "properties", "set RunMode=Manual", "set StartView=Normal", "apply");
            Assert.Equal(0, TestRegistry.Open(@"Registration\Handlers\Sender").GetValue("Autorun"));
        }

        [Fact]
        public void Modules_run_and_close_and_the_list_follows()
        {
            Do("show 1");
            Assert.Equal("monitor", _host.View.ResultNodes.Single().DisplayName.ToLower());
            // "do 0" and "do 1" are numbered by the modules view's own actions, not by the handler
            // constants above. The module's state is still shown with the handler icon ids.
            Do("select 0", "do 0");
            TestRegistry.WaitFor(() => _host.View.ResultNodes[0].ImageIndex == IconLoader.GetHandlerIconId(State.Working));
            Do("select 0", "do 1");
            TestRegistry.WaitFor(() => _host.View.ResultNodes[0].ImageIndex == IconLoader.GetHandlerIconId(State.Stopped));
        }

        [Fact]
        public void Refresh_finds_a_handler_started_outside_the_console()
        {
            var binPath = (string) TestRegistry.Open(@"Options\Client").GetValue("BinPath");
            var param = (string) TestRegistry.Open(@"Registration\Handlers\Sender").GetValue("Param");
            // Started from the registry's BinPath and Param as the console would start it. The
            // console did not start it, so refresh has to find it among the running processes.
            Process.Start(new ProcessStartInfo(binPath + @"\HandlerStandIn.exe", param) { UseShellExecute = false });
            WaitForPublished("Sender");

            Do("refresh");
            WaitForState(Sender, State.Working);
            // Stopping it through the console shows the found process is controlled too, and
            // leaves Sender stopped for later tests.
            Do("select 1", Stop);
            WaitForState(Sender, State.Stopped);
        }
    }
}
