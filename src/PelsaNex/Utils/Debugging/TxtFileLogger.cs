/*
 * Writes log nodes as text to a file opened in the constructor, through a StreamWriter on a
 * FileStream shared for reading. The constructor runs the base Init, rejects a null or empty
 * output path, then opens the file with the base class's mode. AddLogNode and DisposeFileStream
 * both lock the logger itself, so closing can't cut into a write. LoggerCollection skips the
 * logger once Opened is false.
 */
using System;
using PelsaNex.Utils.Win32;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.Versioning;
using System.Runtime.ConstrainedExecution;

namespace PelsaNex.Utils.Debugging
{
    public class TxtFileLogger : FileLoggerBase
    {
        private FileStream logFile = null;
        private StreamWriter logFileWriter = null;
        string fullPath = null;
        FileLoggerParams flp = null;

        // ACCESSORS
        private bool opened;
        private bool enabled;
        public override bool Opened { get { return opened; } protected set { opened = value; } }
        public override bool Enabled { get { return enabled; } set { enabled = value; } }
        private FileStream LogFile { get { return logFile; } set { logFile = value; } }
        private StreamWriter LogFileWriter { get { return logFileWriter; } set { logFileWriter = value; } }
        private string FullPath { get { return fullPath; } set { fullPath = value; } }
        private FileLoggerParams Flp { get { return flp; } set { flp = value; } }

        // PUBLIC FUNCTIONS
        public TxtFileLogger(FileLoggerParams flp)
        {
            // SOLO: Cuerpo personalizado.
            base.Init(flp);
                                    
            string filePath = flp.OutputFile;
            
            // Init has already run by this point, so it sees an empty path too; the exception
            // names "flp.OutputFile" as its parameter.
            if (flp.OutputFile==null || flp.OutputFile=="")
            {
                throw new ArgumentNullException("flp.OutputFile");
            }

            // Create makes a new empty file; Append keeps what an earlier run wrote.
            logFile = new FileStream(flp.OutputFile, OpenMode, FileAccess.Write, FileShare.Read, 8192);

            logFileWriter = new StreamWriter(logFile);
            
            // Each write is pushed on to the file stream at once, so lines reach the file without
            // waiting for DisposeFileStream.
            logFileWriter.AutoFlush = true;
            
            // Actualizado el estado
            Opened = true;
            Enabled = true;

            // Actualizar atributos internos
            FullPath = filePath;
            Flp = flp;
            // END SOLO: Cuerpo personalizado.
        }
        public override void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
        {
            lock (this)
            {
                // WithNewLine decides whether a line ending follows the text, so nodes without it
                // run on into the next one.
                if (logNode.WithNewLine)
                    LogFileWriter.WriteLine(FormatLogNode(logNode, cfg));
                else
                    LogFileWriter.Write(FormatLogNode(logNode, cfg));
            }
        }
        public void DisposeFileStream()
        {
            lock (this)
            {
                Opened = false;
                // The writer goes first so its buffered text is flushed while the stream is still
                // open; after this, AddLogNode throws ObjectDisposedException.
                LogFileWriter.Dispose();
                LogFile.Dispose();
            }
        }
    }
}
