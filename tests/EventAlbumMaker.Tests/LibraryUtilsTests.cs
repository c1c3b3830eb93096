/*
 * Exercises the utility library: Adler-32 checksums, INI values, a locked list filled from two
 * threads, the text box, list box and binary file loggers, the dependency check, the profiler, the
 * process helpers and the Win32 hook callbacks. Logger, Asserter and Profiler are static, so each
 * test attaches its loggers, logs, and detaches them before asserting, and the profiler test
 * clears its private state first. Hook procedures are private, so they are called by reflection
 * with hand-built unmanaged structs. File tests each write into a fresh temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PelsaNex.Utils;
using PelsaNex.Utils.Checksum;
using PelsaNex.Utils.Collections;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.INI;
using PelsaNex.Utils.Win32;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class LibraryUtilsTests
    {
        /// <summary>
        /// Each call makes a new folder under the temp path, so tests never share a file even when
        /// run together.
        /// </summary>
        private static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "eam-lib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Fact]
        public void Adler32OfAKnownStringAndOfALongInput()
        {
            byte[] wiki = Encoding.ASCII.GetBytes("Wikipedia");
            // The first argument 1 is the starting Adler value, with the low sum at 1 and the high
            // sum at 0; "Wikipedia" must give the same result from a byte array and from a stream.
            Assert.Equal(0x11E60398, Adler32.ComputeChecksum(1, wiki));
            Assert.Equal(0x11E60398, Adler32.ComputeChecksum(new MemoryStream(wiki)));
            // Longer than NMax, so the sums are reduced in blocks; compare with the plain definition.
            byte[] data = Enumerable.Range(0, 20000).Select(i => (byte)(255 - i % 7)).ToArray();
            long a = 1, b = 0;
            // The reference sums are taken modulo 65521 on every byte, so neither exceeds 65520.
            foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
            string path = TempFile("data.bin");
            File.WriteAllBytes(path, data);
            // The high sum goes in the top 16 bits and the low sum in the bottom 16; the cast to
            // int keeps that bit pattern even when the top bit is set.
            Assert.Equal((int)(b << 16 | a), Adler32.ComputeChecksum(path));
            // A checksum continued from the result over the first part equals that of the whole.
            Assert.Equal((int)(b << 16 | a), Adler32.ComputeChecksum(Adler32.ComputeChecksum(1, data, 0, 7000), data, 7000, 13000));
        }

        [Fact]
        public void IniValuesAreWrittenAndReadBack()
        {
            string path = TempFile("settings.ini");
            IniFile ini = new IniFile(path);
            ini.IniWriteValue("Album", "Name", "Summer");
            // A second IniFile on the same path reads the value, which shows it was written to
            // disk and not just held by the first instance.
            Assert.Equal("Summer", new IniFile(path).IniReadValue("Album", "Name"));
            // A key that was never written returns the default given as the last argument.
            Assert.Equal("none", ini.IniReadValue("Album", "Pages", "none"));
        }

        [Fact]
        public void SynchroListTakesItemsFromTwoThreads()
        {
            SynchroList<int> list = new SynchroList<int>("numbers");
            // Thread t adds t*5000 to t*5000+4999, so together the two threads add every number
            // from 0 to 9999 exactly once.
            Thread[] threads = Enumerable.Range(0, 2).Select(t => new Thread(() =>
            {
                for (int i = 0; i < 5000; i++)
                    list.SynchroAdd(t * 5000 + i);
            })).ToArray();
            foreach (Thread t in threads) t.Start();
            // The count is read while the threads may still be adding, so only its range can be
            // checked.
            int seen = list.Count();
            foreach (Thread t in threads) t.Join();
            Assert.InRange(seen, 0, 10000);
            Assert.Equal(10000, list.SynchroCount);
            // Sorting removes the interleaving of the two threads; a lost or doubled add would
            // show up as a gap or a repeat.
            Assert.Equal(Enumerable.Range(0, 10000), list.OrderBy(i => i));
            long sum = 0;
            list.SynchroForEach(i => sum += i);
            // The sum of 0 to 9999 is 9999*10000/2 = 49995000.
            Assert.Equal(49995000L, sum);
            list.SynchroClear();
            Assert.Equal(0, list.SynchroCount);
        }

        [Fact]
        public void TextBoxAndListBoxLoggersShowTheLog()
        {
            TextBox box = new TextBox { Multiline = true };
            ListBox listBox = new ListBox();
            TextBoxLogger textLogger = new TextBoxLogger(box);
            ListBoxLogger listLogger = new ListBoxLogger(listBox);
            Logger.AttachLogger(textLogger);
            Logger.AttachLogger(listLogger);
            // Message is the level that lets both the plain line and the object dump through.
            Logger.Config.LoggingLevel = LogLevel.Message;
            Logger.AddString("first line");
            // The object is dumped as a tree with its fields indented two spaces per level, one
            // line per entry.
            Logger.AddStringWithObject("memory", new MemoryModule(), "module");
            // Only the text box logger is turned off, so "second line" still reaches the list box.
            textLogger.Enabled = false;
            Logger.AddString("second line");
            // Both loggers are detached before the asserts so later tests never write into these
            // controls.
            Logger.DetachLogger(textLogger);
            Logger.DetachLogger(listLogger);
            Assert.Contains("first line" + Environment.NewLine, box.Text);
            Assert.DoesNotContain("second line", box.Text);
            // Each nesting level adds two spaces of indent, and fields are printed as name =
            // value.
            Assert.Contains("memory" + Environment.NewLine + "  module: MemoryModule" + Environment.NewLine + "    memAvail = 0", box.Text);
            Assert.Contains("    intMemory: InternalMemory", box.Text);
            Assert.Contains("      jeszcze2: JeszczeNizej" + Environment.NewLine + "        supernisko = 0", box.Text);
            Assert.Equal(12, listBox.Items.Count);   // a line an item: 1 + the tree's 10 + 1
            Assert.EndsWith("second line", (string)listBox.Items[11]);
        }

        [Fact]
        public void BinFileLoggerWritesRecords()
        {
            // TempFile is called only for its fresh folder; the file "x" is never made.
            FileLoggerParams flp = new FileLoggerParams { LogDirectory = Path.GetDirectoryName(TempFile("x")), LogFileName = "log.bin" };
            BinFileLogger logger = new BinFileLogger(flp);
            LogMemoryNode node = new LogMemoryNode { LogText = "binary entry" };
            logger.AddLogNode(node, new LoggingCommonConfiguration());
            // The logger is not closed, so the reader must allow others to write to the file it
            // opens.
            using (BinaryReader reader = new BinaryReader(new FileStream(flp.OutputFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // A record starts with the DateTime ticks as an Int64, followed by the text as a
                // length-prefixed string.
                Assert.InRange(new DateTime(reader.ReadInt64()), DateTime.Now.AddMinutes(-1), DateTime.Now);
                Assert.Equal("binary entry", reader.ReadString());
            }
        }

        [Fact]
        public void DependencyCheckReportsAnOlderCalleeThroughTheAsserter()
        {
            TextBox box = new TextBox { Multiline = true };
            TextBoxLogger logger = new TextBoxLogger(box);
            Asserter.AttachLogger(logger);
            // At level Error the asserter output reaches the text box.
            Asserter.Config.LoggingLevel = LogLevel.Error;
            // Equal versions and a newer callee both pass, so the box must still be empty after
            // these two calls.
            DependencyChecker.Check("2.0.1.91", "2.0.1.91", true, true, "Controls", "Utils", null);
            DependencyChecker.Check("2.0.1.91", "2.1.0.0", true, true, "Controls", "Utils", null);
            Assert.Equal("", box.Text);
            // The older callee version fails one check, and the false fourth argument against a
            // true third fails the release build check.
            DependencyChecker.Check("2.0.1.91", "2.0.0.5", true, false, "Controls", "Utils", new ModuleData("Checker", "Utils", "1.0"));
            PelsaNex.Controls.Modules.CheckDependiences();
            Asserter.DetachLogger(logger);
            Assert.Contains("Assertion failed: Controls requires Utils 2.0.1.91, found 2.0.0.5", box.Text);
            Assert.Contains("Assertion failed: Controls is a release build, Utils is not", box.Text);
            Assert.Contains("Checker Utils 1.0", box.Text);
            // Controls reports the same version as the assembly holding Logger.
            Assert.Equal(typeof(Logger).Assembly.GetName().Version.ToString(), PelsaNex.Controls.Modules.GetVersion());
        }

        [Fact]
        public void ProfilerMeasuresANamedRun()
        {
            // The private static stopwatch field is set to null by reflection before any profiling
            // call in this test.
            typeof(Profiler).GetField("iStopWatch", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Ending a run that was never started throws KeyNotFoundException.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Profiler.EndProfiling("sleep", Profiler.EndProfilingMode.ReturnTicksOnly));
            Profiler.StartProfiling("sleep");
            Thread.Sleep(30);
            ProfilerData data = Profiler.EndProfiling("sleep", Profiler.EndProfilingMode.ReturnTicksOnly);
            Assert.InRange(data.Milliseconds, 25, 5000);
            // Milliseconds is the whole-number quotient of the ticks; for example, 312345 ticks
            // give 31 ms.
            Assert.Equal(data.Milliseconds, data.Ticks / TimeSpan.TicksPerMillisecond);
            // Ending the same run a second time throws again, so ending a run removes its name.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Profiler.EndProfiling("sleep", Profiler.EndProfilingMode.ReturnTicksOnly));
        }

        [Fact]
        public void ProcessesAreStartedAndFoundByName()
        {
            string dir = Path.GetDirectoryName(TempFile("x"));
            // The output file is read right after this call, so the command has already finished
            // when Start returns.
            Processes.Start("/bin/sh", "-c \"pwd > out.txt\"", dir, true);
            Assert.Equal(dir, File.ReadAllText(Path.Combine(dir, "out.txt")).Trim());
            // The name is passed without its first character, so the lookup has to match part of a
            // process name as well as the whole name.
            Assert.True(Processes.IsProcessRunning(System.Diagnostics.Process.GetCurrentProcess().ProcessName.Substring(1)));
            Assert.False(Processes.IsProcessRunning("no-such-process-" + Guid.NewGuid()));
        }

        private static int CallHook(Hooks hooks, string proc, int wParam, int[] data)
        {
            // Four bytes per int; the block stands in for the struct the hook procedure receives
            // as its pointer argument.
            IntPtr p = Marshal.AllocHGlobal(data.Length * 4);
            Marshal.Copy(data, 0, p, data.Length);
            MethodInfo m = typeof(Hooks).GetMethod(proc, BindingFlags.Instance | BindingFlags.NonPublic);
            // Each private procedure is called with 0, the message code and the struct pointer,
            // and returns an int.
            int result = (int)m.Invoke(hooks, new object[] { 0, wParam, p });
            Marshal.FreeHGlobal(p);
            return result;
        }

        [Fact]
        public void HooksTurnHookCallsIntoEvents()
        {
            Hooks hooks = new Hooks();
            string seen = "";
            hooks.MouseActivity += (s, e) => seen += e.Button + "@" + e.X + "," + e.Y + "x" + e.Clicks + " ";
            hooks.MouseActivityLL += (s, e) => seen += "wheel " + e.Delta + " ";
            hooks.KeyDownLL += (s, e) => seen += "down " + e.KeyCode + " ";
            hooks.KeyPressLL += (s, e) => seen += "press " + e.KeyChar + " ";
            hooks.KeyUp += (s, e) => seen += "up " + e.KeyCode + " ";
            hooks.StartMouseHook();
            hooks.StartMouseHookLL();
            hooks.StartKeyboardHook();
            hooks.StartKeyboardHookLL();
            // Win32 right-button-down at (10, 20) must produce Right with one click.
            CallHook(hooks, "MouseHookProc", 0x0204, new[] { 10, 20, 0, 0, 0 });
            // The left double-click message must report two clicks.
            CallHook(hooks, "MouseHookProc", 0x0203, new[] { 1, 2, 0, 0, 0 });
            // In the low-level mouse struct the wheel delta sits in the high word of the third
            // int, so 120 << 16 becomes a delta of 120.
            CallHook(hooks, "MouseHookProcLL", 0x020A, new[] { 0, 0, 120 << 16, 0, 0 });
            // The first int is the virtual key code; a low-level key-down raises KeyDownLL and
            // also KeyPressLL with the lower-case character.
            CallHook(hooks, "KeyboardHookProcLL", 0x0100, new[] { (int)Keys.G, 34, 0, 0, 0 });
            // Bits 31 and 30 mark the key as released and previously down, and the low word is a
            // repeat count of 1.
            IntPtr upFlags = new IntPtr(unchecked((long)0xC0000001L));
            typeof(Hooks).GetMethod("KeyboardHookProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hooks, new object[] { 0, (int)Keys.F5, upFlags });
            hooks.StopMouseHook();
            hooks.StopMouseHookLL();
            hooks.StopKeyboardHook();
            hooks.StopKeyboardHookLL();
            // Events are appended in the order the procedures were called, each followed by a
            // space.
            Assert.Equal("Right@10,20x1 Left@1,2x2 wheel 120 down G press g up F5 ", seen);
        }
    }
}
