/*
 * Writes log nodes to a binary file through a BinaryWriter on a FileStream opened in the
 * constructor, after Init, with the mode the base class supplies. The file is shared for reading,
 * so others can open it while it is written. AddLogNode writes each node as one record under a
 * lock on the logger and flushes it at once.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    public class BinFileLogger : FileLoggerBase
    {
        private FileStream logFile = null;
        private BinaryWriter logFileWriter = null;
        string fullPath = null;
        FileLoggerParams flp = null;

        // ACCESSORS
        private bool opened;
        private bool enabled;
        public override bool Opened { get { return opened; } protected set { opened = value; } }
        public override bool Enabled { get { return enabled; } set { enabled = value; } }
        private FileStream LogFile { get { return logFile; } set { logFile = value; } }
        private BinaryWriter LogFileWriter { get { return logFileWriter; } set { logFileWriter = value; } }
        private string FullPath { get { return fullPath; } set { fullPath = value; } }
        private FileLoggerParams Flp { get { return flp; } set { flp = value; } }

        // PUBLIC FUNCTIONS
        public BinFileLogger(FileLoggerParams flp)
        {
            base.Init(flp);
            LogFile = new FileStream(flp.OutputFile, OpenMode, FileAccess.Write, FileShare.Read, 8192);
            LogFileWriter = new BinaryWriter(LogFile);
            Opened = true;
            Enabled = true;
            // Actualizar atributos internos
            FullPath = flp.OutputFile;
            this.flp = flp;
        }
        /// <summary>
        /// Each node is one record: the time in ticks and the node's text as a length-prefixed
        /// string, so BinaryReader.ReadInt64 and ReadString read it back.
        /// </summary>
        public override void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
            // The lock keeps a record's two writes together when several threads log at once;
            // without it one record's ticks could be followed by another's text.
            lock (this)
            {
                // Local time as DateTime ticks, counted in 100 ns units.
                LogFileWriter.Write(System.DateTime.Now.Ticks);
                LogFileWriter.Write(FormatLogNode(logNode, cfg));
                LogFileWriter.Flush();
            }
        }
    }
}
