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
    /// Collection of attached outputs.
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
      Loggers.AppendLogger(log);
    }

    /// <summary>
    /// Detach by reference. 
    /// </summary>
    /// <param name="logReference">Object reference or another type</param>
    public static void DetachLogger(Object logReference)
    {
      Loggers.RemoveLogger(logReference);
    }

    /// <summary>
    /// Detach all loggers. 
    /// </summary>
    public static void DetachAllLoggers()
    {
      Loggers.RemoveAllLoggers();
    }

    /// <summary>
    /// Add string, LogLevel of string is LogLevel.Message.
    /// </summary>
    /// <param name="str">The string.</param>
    public static void AddString(string str)
    {
      AddString(null, str, LogLevel.Message);
    }

    /// <summary>
    /// Add string
    /// </summary>
    /// <param name="str">The string</param>
    /// <param name="requiredLevel">Required level</param>
    public static void AddString(string str, LogLevel requiredLevel)
    {
      AddString(null, str, requiredLevel);
    }

    /// <summary>
    /// Add string. LogLevel of string is LogLevel.Message.
    /// </summary>
    /// <param name="modData">The mod data</param>
    /// <param name="str">The string</param>
    public static void AddString(ModuleData modData, string str)
    {
      AddString(modData, str, LogLevel.Message);
    }

    /// <summary>
    /// Add string
    /// </summary>
    /// <param name="modData">The mod data</param>
    /// <param name="str">The string</param>
    /// <param name="requiredLevel">Required level string</param>
    public static void AddString(ModuleData modData, string str, LogLevel requiredLevel)
    {
      if (!IsLogged(requiredLevel))
        return;
      AddNode(NewNode(modData, str));
    }

    /// <summary>
    /// Add string with object. LogLevel of string is LogLevel.Message.
    /// </summary>
    /// <param name="str">The string</param>
    /// <param name="obj">The object</param>
    /// <param name="objectName">The object name</param>
    public static void AddStringWithObject(string str, ILogServiceable obj, string objectName)
    {
      AddStringWithObject(str, obj, objectName, LogLevel.Message);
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
      if (!IsLogged(requiredLevel))
        return;
      LogMemoryNode node = NewNode(null, str);
      LogMemoryNode objNode = obj == null ? null : obj.AsLogMemoryNode;
      if (objNode != null)
        node.AddChildNode(objNode, objectName);
      AddNode(node);
    }

    /// <summary>
    /// Add unhandled exception
    /// </summary>
    /// <param name="exc">Exception</param>
    public static void AddUnhandledException(Exception exc)
    {
      // Unhandled exceptions are written whatever the configured level is.
      LogMemoryNode node = NewNode(null, Config.Separator + Environment.NewLine + "Unhandled exception: " + exc.GetType().FullName);
      for (Exception e = exc; e != null; e = e.InnerException)
      {
        LogMemoryNode excNode = new LogMemoryNode();
        excNode.LogText = e.GetType().FullName;
        excNode.AddLogEntry("Message", e.Message);
        excNode.AddLogEntry("StackTrace", e.StackTrace ?? "");
        node.AddChildNode(excNode, e == exc ? "Exception" : "InnerException");
      }
      AddNode(node);
      Flush();
    }

    /// <summary>
    /// Flush data to all loggers
    /// </summary>
    public static void Flush()
    {
      MemoryLog.SendToLoggers(Loggers, Config);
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
    /// Runs when memory-mode logging is turned off and sends the kept nodes to the loggers.
    /// </summary>
    private static void Config_OnMemoryModeLoggingDisabled(object sender, EventArgs eArgs)
    {
      Flush();
    }

    private static bool IsLogged(LogLevel requiredLevel)
    {
      return requiredLevel != LogLevel.Disabled && requiredLevel <= Config.LoggingLevel;
    }

    private static LogMemoryNode NewNode(ModuleData modData, string str)
    {
      LogMemoryNode node = new LogMemoryNode();
      node.LogText = modData == null ? str : "[" + modData.Module + "] " + str;
      node.SimpleNode = false;
      return node;
    }

    /// <summary>
    /// Keeps the node in memory while memory-mode logging is on, else sends it to the loggers.
    /// </summary>
    internal static void AddNode(LogMemoryNode node)
    {
      if (Config.MemoryModeLogging)
        MemoryLog.EnqueueNode(node);
      else
      {
        Loggers.AddLogNode(node, Config);
        node.NodeLogged = true;
      }
    }

    /// <summary>
    /// Log trace.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public static void LogTrace(params object[] args)
    {
      AddString(null, string.Join(" ", args), LogLevel.Detailed);
    }

    #endregion

    #region Sub Classes

    /// <summary>
    /// Simple log.
    /// </summary>
    public static class Simple
    {
      /// <summary>
      /// Plain text, written as it is, without extra contents.
      /// </summary>
      private static void Add(string text, bool withNewLine)
      {
        if (!IsLogged(LogLevel.Message))
          return;
        LogMemoryNode node = new LogMemoryNode();
        node.LogText = text;
        node.WithNewLine = withNewLine;
        AddNode(node);
      }

      /// <summary>
      /// Add new line.
      /// </summary>
      public static void AddNL()
      {
        Add("", true);
      }

      /// <summary>
      /// Add string.
      /// </summary>
      /// <param name="str">String</param>
      public static void AddString(string str)
      {
        Add(str, false);
      }

      /// <summary>
      /// Add string with new line.
      /// </summary>
      /// <param name="str">String</param>
      public static void AddStringNL(string str)
      {
        Add(str, true);
      }

      /// <summary>
      /// Add integer.
      /// </summary>
      /// <param name="value">Int32</param>
      public static void AddInt32(int value)
      {
        Add(value.ToString(), false);
      }

      /// <summary>
      /// Add integer with new line.
      /// </summary>
      /// <param name="value">Int32</param>
      public static void AddInt32NL(int value)
      {
        Add(value.ToString(), true);
      }

      /// <summary>
      /// Add string and integer
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Int32.</param>
      public static void AddInt32(string str, int value)
      {
        Add(str + value, false);
      }

      /// <summary>
      /// Add string and integer with new line.
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Int32.</param>
      public static void AddInt32NL(string str, int value)
      {
        Add(str + value, true);
      }

      /// <summary>
      /// Add byte in hex.
      /// </summary>
      /// <param name="value">Byte</param>
      public static void AddByteInHex(byte value)
      {
        Add(value.ToString("X"), false);
      }

      /// <summary>
      /// Add byte in hex, but add zeros.
      /// </summary>
      /// <param name="value">Byte</param>
      public static void AddByteInHexWithZeros(byte value)
      {
        Add(value.ToString("X2"), false);
      }

      /// <summary>
      /// Add byte in hex.
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Byte</param>
      public static void AddByteInHex(string str, byte value)
      {
        Add(str + value.ToString("X"), false);
      }

      /// <summary>
      /// Add byte in hex, but add zeros.
      /// </summary>
      /// <param name="str">String</param>
      /// <param name="value">Byte</param>
      public static void AddByteInHexWithZeros(string str, byte value)
      {
        Add(str + value.ToString("X2"), false);
      }
    }
    #endregion
  }
}
