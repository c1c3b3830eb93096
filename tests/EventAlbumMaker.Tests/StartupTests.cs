/*
 * Tests the start-up pieces of the program: settings written to and read back from the
 * configuration file, defaults for unreadable values, the text log file across two starts, logging
 * of an unhandled exception with the debug history, and the operating system check. UseConfigIn
 * points GlobalConfiguration's private file name at a fresh folder and calls Initialize, and
 * Initialize is called again to read the file as a new start would. StartLogger builds the file
 * logger under a folder tree of the test's own. TempDir, Field and PumpUntil are also shared with
 * other test classes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using PelsaNex.Lng;
using PelsaNex.Utils.Debugging;
using Xunit;

namespace EventAlbumMaker.Tests
{
    public class StartupTests
    {
        internal static string TempDir()
        {
            // All test folders sit under one eam-tests folder, each with a new name.
            string dir = Path.Combine(Path.GetTempPath(), "eam-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Points GlobalConfiguration at a Lanbevia.config in a folder of the test's own.
        /// </summary>
        internal static string UseConfigIn(string dir)
        {
            string file = Path.Combine(dir, "Lanbevia.config");
            // The private static file name must be replaced before Initialize, or the settings
            // would be read from and saved to another file.
            typeof(GlobalConfiguration).GetField("iConfigFileName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, file);
            GlobalConfiguration.Initialize();
            return file;
        }

        /// <summary>A field of the object or of one of its base types, by name.</summary>
        internal static T Field<T>(object form, string name)
        {
            // Type.GetField does not return private fields declared on a base type, so each type
            // in the chain is tried in turn, starting with the most derived.
            for (Type t = form.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(form);
            }
            // Not finding the field anywhere in the chain throws MissingFieldException with the
            // field name.
            throw new MissingFieldException(name);
        }

        /// <summary>Runs the message loop until done holds, 30 seconds at most, and asserts it.</summary>
        internal static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
                Application.DoEvents();
            // After the 30 seconds, this assert fails if done is still false.
            Assert.True(done());
        }

        [Fact]
        public void SettingsAreWrittenToTheConfigFileAndReadBackAtTheNextStart()
        {
            string file = UseConfigIn(TempDir());
            // The folder is new and has no file yet, so the default 32 is read.
            Assert.Equal(32, GlobalConfiguration.AutoDropTolerance);
            GlobalConfiguration.AppWindowWidth = 777;
            GlobalConfiguration.AppWindowMaximized = true;
            GlobalConfiguration.RulerUnits = RulerUnits.Inches;
            GlobalConfiguration.RecentAlbum1 = @"C:\albums\a.Evnedex";
            // The file is read straight after the setters with no save call, so each setter writes
            // the file itself.
            Assert.Contains("<AppWindowWidth>777</AppWindowWidth>", File.ReadAllText(file));

            // A second Initialize reads the file again, as the next start of the program would.
            GlobalConfiguration.Initialize();
            Assert.Equal(777, GlobalConfiguration.AppWindowWidth);
            Assert.True(GlobalConfiguration.AppWindowMaximized);
            Assert.Equal(RulerUnits.Inches, GlobalConfiguration.RulerUnits);
            Assert.Equal(@"C:\albums\a.Evnedex", GlobalConfiguration.RecentAlbum1);
        }

        [Fact]
        public void BrokenSettingValuesGiveTheDefault()
        {
            string file = UseConfigIn(TempDir());
            // "many" is not a number and "Feet" is not a RulerUnits value.
            File.WriteAllText(file, "<Configuration><AutoDropTolerance>many</AutoDropTolerance><RulerUnits>Feet</RulerUnits></Configuration>");
            GlobalConfiguration.Initialize();
            // Each value that cannot be parsed falls back to its own default, while the other
            // settings are still read.
            Assert.Equal(32, GlobalConfiguration.AutoDropTolerance);
            Assert.Equal(RulerUnits.Metric, GlobalConfiguration.RulerUnits);
        }

        private static TxtFileLogger StartLogger(string dir)
        {
            FileLoggerParams parameters = new FileLoggerParams();
            // Append mode keeps the text of earlier starts when the file is opened again.
            parameters.CreationMode = FileLoggerParams.FileCreationMode.Append;
            parameters.LogDirectory = Path.Combine(dir, "Documents", "EventAlbumMaker", "LogFiles");
            parameters.LogFileName = "EventAlbumMaker.LogFile.txt";
            TxtFileLogger tracer = new TxtFileLogger(parameters);
            Logger.AttachLogger(tracer);
            Logger.Config.LoggingLevel = LogLevel.Message;
            return tracer;
        }

        [Fact]
        public void TheLogFileIsAppendedToAcrossTwoStarts()
        {
            string dir = TempDir();
            foreach (string start in new[] { "first start", "second start" })
            {
                TxtFileLogger tracer = StartLogger(dir);
                Logger.AddString(start);
                // Detaching and then closing the stream releases the file, so the next pass can
                // open it again in Append mode.
                Logger.DetachLogger(tracer);
                tracer.DisposeFileStream();
            }
            string log = File.ReadAllText(Path.Combine(dir, @"Documents\EventAlbumMaker\LogFiles\EventAlbumMaker.LogFile.txt"));
            // The whole log is passed as the assert message, so a failure shows what was written.
            Assert.True(log.IndexOf("first start") >= 0 && log.IndexOf("second start") > log.IndexOf("first start"), log);
        }

        [Fact]
        public void AnUnhandledExceptionIsLoggedWithTheDebugHistory()
        {
            string dir = TempDir();
            TxtFileLogger tracer = StartLogger(dir);
            // Raising the level to Error after StartLogger is what keeps the later plain message
            // out of the file.
            Logger.Config.LoggingLevel = LogLevel.Error;
            PelsaNex.Utils.Debugging.DebugHistory.DebugHistory.StartTrack("Test.Track", 4);
            PelsaNex.Utils.Debugging.DebugHistory.DebugHistory.AddTrackEntry("Test.Track", "before the failure");
            try
            {
                // The inner IOException is given so that the log must contain the inner exception
                // too.
                throw new InvalidOperationException("outer", new IOException("disk gone"));
            }
            catch (Exception ex)
            {
                Logger.AddUnhandledException(ex);
                PelsaNex.Utils.Debugging.DebugHistory.DebugHistory.DumpToLogger();
            }
            Logger.AddString("a message below the level");
            Logger.DetachLogger(tracer);
            tracer.DisposeFileStream();
            string log = File.ReadAllText(Path.Combine(dir, @"Documents\EventAlbumMaker\LogFiles\EventAlbumMaker.LogFile.txt"));
            Assert.Contains("System.InvalidOperationException", log);
            Assert.Contains("disk gone", log);
            // The test's own method name has to appear, which only a logged stack trace would
            // provide.
            Assert.Contains("AnUnhandledExceptionIsLoggedWithTheDebugHistory", log);
            Assert.Contains("before the failure", log);
            // AddString is filtered out at level Error.
            Assert.DoesNotContain("a message below the level", log);
        }

        [Theory]
        [InlineData(PlatformID.Win32NT, 5, 0, false)]
        [InlineData(PlatformID.Win32NT, 5, 1, true)]
        [InlineData(PlatformID.Win32NT, 10, 0, true)]
        [InlineData(PlatformID.Win32Windows, 4, 90, false)]
        [InlineData(PlatformID.Unix, 5, 4, true)]
        public void TheOSCheckAcceptsXPAndLaterAndMonoOnUnix(PlatformID platform, int major, int minor, bool supported)
        {
            // A Win32NT system must be at least version 5.1; Win32Windows is rejected and Unix is
            // accepted at any version.
            Assert.Equal(supported, Program.IsSupportedOS(new OperatingSystem(platform, new Version(major, minor))));
        }
    }
}
