using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using System.Security;
namespace PelsaNex.Utils.Win32
{
	/// <summary>
	/// Global mouse and keyboard hooks, kept in two sets: normal hooks and low-level (LL) hooks.
	/// </summary>
	public class Hooks
	{
		private long iTicks;

		private MouseEventHandler mouseActivity;

		private KeyEventHandler keyDown;

		private KeyPressEventHandler keyPress;

		private KeyEventHandler keyUp;

		/// <summary>
		/// Hook handles; zero means the hook is not installed, so a Stop call can tell whether
		/// there is anything to remove.
		/// </summary>
		private int iMouseHook;

		private int iKeyboardHook;

		/// <summary>
		/// The delegates are kept in static fields so the garbage collector cannot collect them
		/// while native code still calls them.
		/// </summary>
		private static Functions.HookProc MouseHookProcedure;

		private static Functions.HookProc KeyboardHookProcedure;

		private MouseEventHandler mouseActivityLL;

		private KeyEventHandler keyDownLL;

		private KeyPressEventHandler keyPressLL;

		private KeyEventHandler keyUpLL;

		private int iMouseHookLL;

		private int iKeyboardHookLL;

		private static Functions.HookProc MouseHookProcedureLL;

		private static Functions.HookProc KeyboardHookProcedureLL;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Hooks()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartMouseHook()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopMouseHook()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartKeyboardHook()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopKeyboardHook()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
		{
			return 0;
		}

		public event MouseEventHandler MouseActivity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event KeyEventHandler KeyDown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event KeyPressEventHandler KeyPress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event KeyEventHandler KeyUp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// The low-level variants get their own handles, delegates and events, so they can run
		/// alongside the normal hooks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartMouseHookLL()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopMouseHookLL()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int MouseHookProcLL(int nCode, int wParam, IntPtr lParam)
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartKeyboardHookLL()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopKeyboardHookLL()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int KeyboardHookProcLL(int nCode, int wParam, IntPtr lParam)
		{
			return 0;
		}

		public event MouseEventHandler MouseActivityLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event KeyEventHandler KeyDownLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event KeyPressEventHandler KeyPressLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event KeyEventHandler KeyUpLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}
	}
}
