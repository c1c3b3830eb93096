/*
 * Turns objects into trees of log nodes and delivers them to loggers. A LogMemoryNode holds
 * name/value entries and child nodes, and adding a child pushes its subtree below the parent.
 * LogMemoryNodeCollection is a locked queue that SendToLoggers empties into a LoggerCollection.
 * WindowsControlLoggerBase runs the write of each node on its control's thread before a subclass
 * handles it.
 */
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
	public abstract class WindowsControlLoggerBase : LoggerBase
	{
		private Control logControl;

		/// <summary>
		/// Called on the control's thread when reached through AddLogNode.
		/// </summary>
		protected abstract void SynchronizedAddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WindowsControlLoggerBase(Control logCtrl)
		{
			logControl = logCtrl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void AddLogNode(LogMemoryNode logNode, LoggingCommonConfiguration cfg)
		{
			// Invoke waits until the control's thread has run the call, so AddLogNode returns only
			// once the node has been added.
			if (LogControl.InvokeRequired)
				LogControl.Invoke(new Action(() => SynchronizedAddLogNode(logNode, cfg)));
			else
				SynchronizedAddLogNode(logNode, cfg);
		}

		protected Control LogControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return logControl;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				logControl = value;
			}
		}
	}

	public class LogMemoryNode
	{
		private string logText;

		private Type valueType;

		/// <summary>
		/// True until a child or a log entry is added, which clears it; only the setter sets it
		/// back.
		/// </summary>
		private bool simpleNode;

		private bool withNewLine;

		private List<LogMemoryNode> childNodes;

		/// <summary>
		/// Set by SendToLoggers once the node has been passed to the loggers.
		/// </summary>
		private bool nodeLogged;

		/// <summary>
		/// Depth in the tree; AddChildNode puts a child deeper than its parent.
		/// </summary>
		private int level;

		private string className;

		private string objectName;

		private NameValueCollection logData;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNode()
		{
			childNodes = new List<LogMemoryNode>();
			logData = new NameValueCollection();
			simpleNode = true;
			withNewLine = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddChildNode(LogMemoryNode childNode, string objectName)
		{
			childNode.ObjectName = objectName;
			// Each PushLevel moves the child's whole subtree one level deeper, keeping relative
			// depths. A parent at 2 and a child at 0 with a grandchild at 1 take three pushes,
			// ending at 3 and 4. A child already deeper is left as is, and a later push of the
			// parent carries it along.
			while (childNode.Level <= Level)
				childNode.PushLevel();
			ChildNodes.Add(childNode);
			simpleNode = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNode GetChildNode(int index)
		{
			// Throws ArgumentOutOfRangeException outside 0 to ChildNodesCount - 1.
			return ChildNodes[index];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushLevel()
		{
			level++;
			foreach (LogMemoryNode child in ChildNodes)
				child.PushLevel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddLogEntry(string logEntryName, string logEntryValue)
		{
			// NameValueCollection.Add under a name already present joins the value to that name,
			// read back comma-separated, so LogEntryCount counts distinct names.
			LogData.Add(logEntryName, logEntryValue);
			simpleNode = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string LogEntryName(int index)
		{
			// The index counts distinct names in the order they were first added.
			return LogData.GetKey(index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string LogEntryValue(int index)
		{
			return LogData.Get(index);
		}

		private List<LogMemoryNode> ChildNodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return childNodes;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				childNodes = value;
			}
		}

		private NameValueCollection LogData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return logData;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				logData = value;
			}
		}

		public string LogText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return logText;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				logText = value;
			}
		}

		public Type ValueType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return valueType;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				valueType = value;
			}
		}

		public bool SimpleNode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return simpleNode;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				simpleNode = value;
			}
		}

		public bool WithNewLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return withNewLine;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				withNewLine = value;
			}
		}

		public int ChildNodesCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ChildNodes.Count;
			}
		}

		public bool NodeLogged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return nodeLogged;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				nodeLogged = value;
			}
		}

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return level;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				level = value;
			}
		}

		public string ClassName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return className;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				className = value;
			}
		}

		public string ObjectName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return objectName;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				objectName = value;
			}
		}

		public int LogEntryCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return LogData.Count;
			}
		}

		public int LongestName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// 0 with no entries; the names memAvail and virAvail both give 8.
				int longest = 0;
				foreach (string key in LogData.AllKeys)
					longest = Math.Max(longest, key.Length);
				return longest;
			}
		}
	}

	public static class Tracer
	{
	}
}

namespace PelsaNex.Utils.Debugging
{
	public class LogMemoryNodeCollection
	{
		private Queue<LogMemoryNode> nodes;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNodeCollection()
		{
			nodes = new Queue<LogMemoryNode>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnqueueNode(LogMemoryNode node)
		{
			// Both queue operations lock the queue itself, so threads can enqueue while
			// SendToLoggers drains it.
			lock (Nodes)
				Nodes.Enqueue(node);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LogMemoryNode DequeueNode()
		{
			lock (Nodes)
				return Nodes.Count == 0 ? null : Nodes.Dequeue();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SendToLoggers(LoggerCollection loggers, LoggingCommonConfiguration cfg)
		{
			LogMemoryNode node;
			// Nodes enqueued while this loop runs go out in the same call. A node whose AddLogNode
			// throws has already left the queue and keeps NodeLogged false.
			while ((node = DequeueNode()) != null)
			{
				loggers.AddLogNode(node, cfg);
				node.NodeLogged = true;
			}
		}

		private Queue<LogMemoryNode> Nodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return nodes;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				nodes = value;
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Read without the lock, so it may already be out of date while others enqueue.
				return Nodes.Count;
			}
		}
	}
}
