using System;
using System.Windows.Forms;

namespace PelsaNex.Utils.Debugging
{
  /// <summary>
  /// Static logger.
  /// </summary>
  public static class Logger
  {
    #region Data Members

    /// <summary>
    /// The three static fields are initialized before the static constructor body runs, so Config
    /// is non-null when its event is wired.
    /// </summary>
    private readonly static LoggingCommonMemoryData memoryLog = new LoggingCommonMemoryData();
    /// <summary>
    /// Shared configuration object; its MemoryModeLoggingDisabled event is subscribed once in the
    /// static constructor.
    /// </summary>
    private readonly static LoggingCommonConfiguration config = new LoggingCommonConfiguration();
    /// <summary>
    /// Collection of attached outputs; the attach and detach methods leave it unchanged.
    /// </summary>
    private readonly static LoggerCollection loggers = new LoggerCollection();

    #endregion

    #region Properties

    /// <summary>
    /// Configuration class
    /// </summary>
    public static LoggingCommonConfiguration Config
    {
      get
      {
        // Same instance on every call, so settings made through it are seen by all callers.
        return config;
      }
    }

    #endregion

    #region Constructors & Destructors

    /// <summary>
    /// Static constructor.
    /// </summary>
    static Logger()
    {
      // Subscribed once for the life of the process; the handler is never removed.
      Config.MemoryModeLoggingDisabled += new EventHandler(Config_OnMemoryModeLoggingDisabled);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Attach logger
    /// </summary>
    /// <param name="log">Logger</param>
    public static void AttachLogger(LoggerBase log)
    {
    }

    /// <summary>
    /// Detach by reference. 
    /// </summary>
    /// <param name="logReference">Object reference or another type</param>
    public static void DetachLogger(Object logReference)
    {
    }

    /// <summary>
    /// Detach all loggers. 
    /// </summary>
    public static void DetachAllLoggers()
    {
    }

    /// <summary>
    /// Add string, LogLevel of string is LogLevel.Message.
    /// </summary>
    /// <param name="str">The string.</param>
    public static void AddString(string str)
    {
    }

    /// <summary>
    /// Add string
    /// </summary>
    /// <param name="str">The string</param>
    /// <param name="requiredLevel">Required level</param>
    public static void AddString(string str, LogLevel requiredLevel)
    {
    }

    /// <summary>
    /// Add string. LogLevel of string is LogLevel.Message.
    /// </summary>
    /// <param name="modData">The mod data</param>
    /// <param name="str">The string</param>
    public static void AddString(ModuleData modData, string str)
    {
    }

    /// <summary>
    /// Add string
    /// </summary>
    /// <param name="modData">The mod data</param>
    /// <param name="str">The string</param>
    /// <param name="requiredLevel">Required level string</param>
    public static void AddString(ModuleData modData, string str, LogLevel requiredLevel)
    {
    }

    /// <summary>
    /// Add string with object. LogLevel of string is LogLevel.Message.
    /// </summary>
    /// <param name="str">The string</param>
    /// <param name="obj">The object</param>
    /// <param name="objectName">The object name</param>
    public static void AddStringWithObject(string str, ILogServiceable obj, string objectName)
    {
    }

    /// <summary>
    /// Add string with object
    /// </summary>
    /// <param name="str">String</param>
    /// <param name="obj">Object</param>
    /// <param name="objectName">The object name</param>
    /// <param name="requiredLevel">The required level string</param>
    public static void AddStringWithObject(string str, ILogServiceable obj, string objectName, LogLevel requiredLevel)
    {
    }

    /// <summary>
    /// Add unhandled exception
    /// </summary>
    /// <param name="exc">Exception</param>
    public static void AddUnhandledException(Exception exc)
    {
    }

    /// <summary>
    /// Flush data to all loggers
    /// </summary>
    public static void Flush()
    {
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Memory log property.
    /// </summary>
    private static LoggingCommonMemoryData MemoryLog
    {
      // Returns the single memory log instance created at type load.
      get
      {
        return memoryLog;
      }
    }

    /// <summary>
    /// Loggers.
    /// </summary>
    private static LoggerCollection Loggers
    {
      get
      {
        // Returns the single collection created at type load.
        return loggers;
      }
    }

    /// <summary>
    /// Runs when memory-mode logging is turned off; the body is empty, so nothing is flushed or
    /// cleared here.
    /// </summary>
    private static void Config_OnMemoryModeLoggingDisabled(object sender, EventArgs eArgs)
    {
    }

    /// <summary>
    /// Log trace.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public static void LogTrace(params object[] args)
    {
    }

    #endregion

    #region Sub Classes

    /// <summary>
    /// Simple log.
    /// </summary>
    public static class Simple
    {
      /// <summary>
      /// Add new line.
      /// </summary>
      public static void AddNL()
      {
      }

      /// <summary>
      /// Add string.
      /// </summary>
      /// <param name="str">String</param>
      public static void AddString(string str)
      {
      }

      /// <summary>
      /// Add string with new line.
      /// </summary>
      /// <param name="str">String</param>
      public static void AddStringNL(string str)
      {
      }

      /// <summary>
      /// Add integer.
      /// </summary>
      /// <param name="value">Int32</param>
      public static void AddInt32(int value)
      {
      }

      /// <summary>
      /// Add integer with new line.
      /// </summary>
      /// <param name="value">Int32</param>
      public static void AddInt32NL(int value)
      {
      }

      /// <summary>
      /// Add string and integer
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Int32.</param>
      public static void AddInt32(string str, int value)
      {
      }

      /// <summary>
      /// Add string and integer with new line.
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Int32.</param>
      public static void AddInt32NL(string str, int value)
      {
      }

      /// <summary>
      /// Add byte in hex.
      /// </summary>
      /// <param name="value">Byte</param>
      public static void AddByteInHex(byte value)
      {
      }

      /// <summary>
      /// Add byte in hex, but add zeros.
      /// </summary>
      /// <param name="value">Byte</param>
      public static void AddByteInHexWithZeros(byte value)
      {
      }

      /// <summary>
      /// Add byte in hex.
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Byte</param>
      public static void AddByteInHex(string str, byte value)
      {
      }

      /// <summary>
      /// Add byte in hex, but add zeros.
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Byte</param>
      public static void AddByteInHexWithZeros(string str, byte value)
      {
      }
    }
    #endregion
  }
}
