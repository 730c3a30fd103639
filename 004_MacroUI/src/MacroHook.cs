using System;
using System.Runtime.InteropServices;

namespace MacroUI
{
    /// <summary>
    /// Global low-level keyboard hook (WH_KEYBOARD_LL) for recording.
    /// </summary>
    public class MacroHook
    {
        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

        /// <summary>KBDLLHOOKSTRUCT: flags 1 = extended key, 128 = key up.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct KeyMSG
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        public KeyMSG mKeyMsg;
        private HookProc hookProc;
        private IntPtr hHook = IntPtr.Zero;

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetModuleHandle(string lpModuleName);

        public void InsertKBHook(HookProc proc)
        {
            UnInsertKBHook();
            // Held in a field: the hook calls the delegate for as long as it is installed.
            hookProc = proc;
            hHook = SetWindowsHookEx(13, hookProc, GetModuleHandle(null), 0);
        }

        public void UnInsertKBHook()
        {
            if (hHook == IntPtr.Zero)
                return;
            UnhookWindowsHookEx(hHook);
            hHook = IntPtr.Zero;
        }
    }
}
