using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using PelsaNex.Utils.Threading;
using System.Collections.Specialized;
using PelsaNex.Utils.Debugging;
using System.Runtime.CompilerServices;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Win32;
namespace PelsaNex.Utils.Debugging
{
	/// <summary>
	/// Base for loggers that write into a Windows Forms control; subclasses supply the synchronized
	/// add.
	/// </summary>
	public abstract class WindowsControlLoggerBase : LoggerBase
	{
		private Control logControl;

		/// <summary>
		/// Kept separate from AddLogNode so the actual control update can run on the control's own
		/// thread.
		/// </summary>
		protected abstract void SynchronizedAddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WindowsControlLoggerBase(Control logCtrl)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
		{
		}

		protected Control LogControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}

	/// <summary>
	/// Tree node for one log record: text, named name/value pairs, child nodes and a nesting level.
	/// </summary>
	public class LogMemoryNode
	{
		private string logText;

		private Type valueType;

		private bool simpleNode;

		private bool withNewLine;

		private List<LogMemoryNode> childNodes;

		private bool nodeLogged;

		private int level;

		private string className;

		private string objectName;

		private NameValueCollection logData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNode()
		{
		}

		/// <summary>
		/// The object name passed here goes with the child node, so the same node can be attached
		/// under different names.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddChildNode(LogMemoryNode chldNode, string objectName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNode GetChildNode(int index)
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushLevel()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddLogEntry(string logEntryName, string logEntryValue)
		{
		}

		/// <summary>
		/// Reads by position in the name/value pairs; the index should stay below LogEntryCount.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string LogEntryName(int index)
		{
			return null;
		}

		/// <summary>
		/// Pairs with LogEntryName for the same index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string LogEntryValue(int index)
		{
			return null;
		}

		private List<LogMemoryNode> ChildNodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private NameValueCollection LogData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string LogText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Type ValueType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool SimpleNode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool WithNewLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int ChildNodesCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Flag for a node that has already been written, so it is not sent to the loggers again.
		/// </summary>
		public bool NodeLogged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ClassName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string ObjectName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int LogEntryCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Length of the longest entry name, usable as a column width for aligning the values.
		/// </summary>
		public int LongestName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
	}

	public static class Tracer
	{
	}
}

namespace PelsaNex.Utils.Debugging
{
	/// <summary>
	/// FIFO buffer of log nodes; nodes come out in the order they were enqueued.
	/// </summary>
	public class LogMemoryNodeCollection
	{
		private Queue<LogMemoryNode> nodes;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNodeCollection()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnqueueNode(LogMemoryNode node)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNode DequeueNode()
		{
			return null;
		}

		/// <summary>
		/// Passes the queued nodes to every logger in the collection together with the shared
		/// configuration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendToLoggers(LoggerCollection loggers, LoggingCommonConfiguration cfg)
		{
		}

		private Queue<LogMemoryNode> Nodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
		}
	}
}
