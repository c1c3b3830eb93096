using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using PelsaNex.Utils.Debugging;
using PelsaNex.Utils.Debugging.DebugHistory;
using PelsaNex.Utils.Threading;
using System.Security;
using System.Runtime.InteropServices;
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
			if (iMouseHook != 0)
				return;
			MouseHookProcedure = new Functions.HookProc(MouseHookProc);
			iMouseHook = Functions.SetWindowsHookEx(Defines.WH_MOUSE, MouseHookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopMouseHook()
		{
			if (iMouseHook != 0)
				Functions.UnhookWindowsHookEx(iMouseHook);
			iMouseHook = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
		{
			if (nCode >= 0 && mouseActivity != null)
				mouseActivity(this, MouseArgs(wParam, lParam, false));
			return Functions.CallNextHookEx(iMouseHook, nCode, wParam, lParam);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartKeyboardHook()
		{
			if (iKeyboardHook != 0)
				return;
			KeyboardHookProcedure = new Functions.HookProc(KeyboardHookProc);
			iKeyboardHook = Functions.SetWindowsHookEx(Defines.WH_KEYBOARD, KeyboardHookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopKeyboardHook()
		{
			if (iKeyboardHook != 0)
				Functions.UnhookWindowsHookEx(iKeyboardHook);
			iKeyboardHook = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
		{
			if (nCode >= 0)
				RaiseKey(keyDown, keyPress, keyUp, wParam, (int)((long)lParam >> 16) & 0xFF, ((long)lParam & 0x80000000) == 0);
			return Functions.CallNextHookEx(iKeyboardHook, nCode, wParam, lParam);
		}

		public event MouseEventHandler MouseActivity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				mouseActivity += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				mouseActivity -= value;
			}
		}

		public event KeyEventHandler KeyDown
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				keyDown += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				keyDown -= value;
			}
		}

		public event KeyPressEventHandler KeyPress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				keyPress += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				keyPress -= value;
			}
		}

		public event KeyEventHandler KeyUp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				keyUp += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				keyUp -= value;
			}
		}

		/// <summary>
		/// The low-level variants get their own handles, delegates and events, so they can run
		/// alongside the normal hooks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartMouseHookLL()
		{
			if (iMouseHookLL != 0)
				return;
			MouseHookProcedureLL = new Functions.HookProc(MouseHookProcLL);
			iMouseHookLL = Functions.SetWindowsHookEx(Defines.WH_MOUSE_LL, MouseHookProcedureLL, Marshal.GetHINSTANCE(typeof(Hooks).Module), 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopMouseHookLL()
		{
			if (iMouseHookLL != 0)
				Functions.UnhookWindowsHookEx(iMouseHookLL);
			iMouseHookLL = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int MouseHookProcLL(int nCode, int wParam, IntPtr lParam)
		{
			if (nCode >= 0 && mouseActivityLL != null)
				mouseActivityLL(this, MouseArgs(wParam, lParam, true));
			return Functions.CallNextHookEx(iMouseHookLL, nCode, wParam, lParam);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartKeyboardHookLL()
		{
			if (iKeyboardHookLL != 0)
				return;
			KeyboardHookProcedureLL = new Functions.HookProc(KeyboardHookProcLL);
			iKeyboardHookLL = Functions.SetWindowsHookEx(Defines.WH_KEYBOARD_LL, KeyboardHookProcedureLL, Marshal.GetHINSTANCE(typeof(Hooks).Module), 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopKeyboardHookLL()
		{
			if (iKeyboardHookLL != 0)
				Functions.UnhookWindowsHookEx(iKeyboardHookLL);
			iKeyboardHookLL = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int KeyboardHookProcLL(int nCode, int wParam, IntPtr lParam)
		{
			if (nCode >= 0)
				RaiseKey(keyDownLL, keyPressLL, keyUpLL, Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4),
					wParam == Defines.WM_KEYDOWN || wParam == Defines.WM_SYSKEYDOWN);
			return Functions.CallNextHookEx(iKeyboardHookLL, nCode, wParam, lParam);
		}

		public event MouseEventHandler MouseActivityLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				mouseActivityLL += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				mouseActivityLL -= value;
			}
		}

		public event KeyEventHandler KeyDownLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				keyDownLL += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				keyDownLL -= value;
			}
		}

		public event KeyPressEventHandler KeyPressLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				keyPressLL += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				keyPressLL -= value;
			}
		}

		public event KeyEventHandler KeyUpLL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				keyUpLL += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				keyUpLL -= value;
			}
		}

		/// <summary>
		/// Mouse message and hook data as event arguments. Both hook structures start with the
		/// point; the low-level one has the wheel delta in the high word of mouseData.
		/// </summary>
		private static MouseEventArgs MouseArgs(int wParam, IntPtr lParam, bool lowLevel)
		{
			MouseButtons button = MouseButtons.None;
			int clicks = 0, delta = 0;
			if (wParam >= Defines.WM_LBUTTONDOWN && wParam <= Defines.WM_MBUTTONDBLCLK)
			{
				int index = wParam - Defines.WM_LBUTTONDOWN;
				button = new MouseButtons[] { MouseButtons.Left, MouseButtons.Right, MouseButtons.Middle }[index / 3];
				clicks = index % 3 == 2 ? 2 : 1;
			}
			else if (wParam == Defines.WM_MOUSEWHEEL && lowLevel)
				delta = (short)(Marshal.ReadInt32(lParam, 8) >> 16);
			return new MouseEventArgs(button, clicks, Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4), delta);
		}

		/// <summary>
		/// Raises KeyDown and KeyPress (when the key gives a character) for a pressed key, KeyUp
		/// for a released one.
		/// </summary>
		private void RaiseKey(KeyEventHandler down, KeyPressEventHandler press, KeyEventHandler up, int virtualKey, int scanCode, bool isDown)
		{
			KeyEventArgs e = new KeyEventArgs((Keys)virtualKey | Control.ModifierKeys);
			if (!isDown)
			{
				if (up != null)
					up(this, e);
				return;
			}
			if (down != null)
				down(this, e);
			byte[] keyState = new byte[256];
			ushort[] chars = new ushort[2];
			if (press != null && Functions.GetKeyboardState(keyState) && Functions.ToAscii(virtualKey, scanCode, keyState, chars, 0) == 1)
				press(this, new KeyPressEventArgs((char)chars[0]));
		}
	}
}
