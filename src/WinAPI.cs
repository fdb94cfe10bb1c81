/*
 * Declares the two user32.dll calls used to name keys: MapVirtualKey turns a scan code into a
 * virtual-key code, and ToUnicode turns that code into the text it types.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace zalrerix
{
    /// <summary>
    /// user32.dll functions used to name keys.
    /// </summary>
    public static class WinAPI
    {
        public enum EMapType : uint
        {
            /// <summary>
            /// With this mode MapVirtualKey reads uCode as a scan code and returns a virtual-key
            /// code that tells left-hand keys from right-hand ones.
            /// </summary>
            MAPVK_VSC_TO_VK_EX = 3
        }

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, EMapType uMapType);

        [DllImport("user32.dll")]
        public static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff, int cchBuff, uint wFlags);
    }
}
