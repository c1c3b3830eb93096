/*
 * Shows message boxes captioned with the product name, and defines a small object tree that
 * describes itself for logging: MemoryModule holds an InternalMemory, which holds two
 * JeszczeNizej. Reading MemoryModule.AsLogMemoryNode builds the full node tree in one go, each
 * class adding its int fields as entries and its parts as child nodes.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using PelsaNex.Utils.Win32;
using PelsaNex.Utils;
using PelsaNex.Utils.INI;
namespace PelsaNex.Utils
{
	public static class LocalMessageBox
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DialogResult Show(string localText, MessageBoxButtons btns, MessageBoxIcon icon)
		{
			// The caption is the product name alone.
			return MessageBox.Show(localText, Application.ProductName, btns, icon);
		}

		/// <summary>
		/// The code id stands in the caption, so a user can name the message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DialogResult Show(string codeId, string localText, MessageBoxButtons btns, MessageBoxIcon icon)
		{
			return MessageBox.Show(localText, Application.ProductName + " (" + codeId + ")", btns, icon);
		}
	}
	public class JeszczeNizej : ILogServiceable
	{
		private int supernisko;

		public LogMemoryNode AsLogMemoryNode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// ClassName and LogText take the runtime type name, so a subclass is logged under
				// its own name.
				LogMemoryNode node = new LogMemoryNode { ClassName = GetType().Name, LogText = GetType().Name };
				node.AddLogEntry(nameof(supernisko), supernisko.ToString());
				return node;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JeszczeNizej()
		{
		}
	}

	public class InternalMemory : ILogServiceable
	{
		private JeszczeNizej jeszcze;

		private JeszczeNizej jeszcze2;

		private int internalMem;

		public LogMemoryNode AsLogMemoryNode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				LogMemoryNode node = new LogMemoryNode { ClassName = GetType().Name, LogText = GetType().Name };
				node.AddLogEntry(nameof(internalMem), internalMem.ToString());
				node.AddChildNode(jeszcze.AsLogMemoryNode, nameof(jeszcze));
				node.AddChildNode(jeszcze2.AsLogMemoryNode, nameof(jeszcze2));
				return node;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InternalMemory()
		{
			// Both parts are built here, as AsLogMemoryNode reads them without a null check.
			jeszcze = new JeszczeNizej();
			jeszcze2 = new JeszczeNizej();
		}
	}

	public class MemoryModule : ILogServiceable
	{
		private int memAvail;

		private int virAvail;

		private InternalMemory intMemory;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TestMethod()
		{
		}

		public LogMemoryNode AsLogMemoryNode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				LogMemoryNode node = new LogMemoryNode { ClassName = GetType().Name, LogText = GetType().Name };
				node.AddLogEntry(nameof(memAvail), memAvail.ToString());
				node.AddLogEntry(nameof(virAvail), virAvail.ToString());
				// The child tree ends one level deeper: a fresh MemoryModule node sits at 0,
				// intMemory at 1 and both JeszczeNizej nodes at 2.
				node.AddChildNode(intMemory.AsLogMemoryNode, nameof(intMemory));
				return node;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MemoryModule()
		{
			intMemory = new InternalMemory();
		}
	}
}
