using System.IO;
using System.Runtime.CompilerServices;

namespace PelsaNex.Utils.Debugging
{
    /// <summary>
    /// Binary counterpart of TxtFileLogger that holds a BinaryWriter instead of a StreamWriter.
    /// </summary>
    public class BinFileLogger : FileLoggerBase
    {
        private FileStream logFile = null;
        private BinaryWriter logFileWriter = null;
        string fullPath = null;
        FileLoggerParams flp = null;

        // ACCESSORS
        public override bool Opened { get { return true; } protected set { } }
        public override bool Enabled { get { return true; } set { } }
        private FileStream LogFile { get { return null; } set { } }
        private BinaryWriter LogFileWriter { get { return null; } set { } }
        private string FullPath { get { return null; } set { } }
        private FileLoggerParams Flp { get { return null; } set { } }

        // PUBLIC FUNCTIONS
        public BinFileLogger(FileLoggerParams flp)
        {
            // Actualizar atributos internos
            this.flp = flp;
        }
        public override void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
        }
    }
}
