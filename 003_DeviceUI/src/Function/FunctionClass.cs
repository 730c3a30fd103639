/*
 * Static lookup tables for key and function codes. BtnShow gives the short label shown for each
 * keyboard key code. GetFunctionName gives a localised name for each function code that is not a
 * plain key, and MediaList sorts those same function codes into numbered groups.
 */
using System.Collections.Generic;

namespace DeviceUI.Function
{
    /// <summary>
    /// Has only static members, so all three tables are shared by every part of the program that
    /// reads them.
    /// </summary>
    public class FunctionClass
    {
        /// <summary>
        /// Maps a key code, mostly a BtnFunction value cast to int, to the text shown for it, with
        /// None mapping to an empty label. The labels are not unique: the digits, "-", "/", "." and
        /// "Enter" each appear for more than one code, so looking up a code by its label is
        /// ambiguous. The initializer calls Add, so any repeated key, including the plain number
        /// among the entries, would throw when the class is first used.
        /// </summary>
        public static Dictionary<int, string> BtnShow = new Dictionary<int, string>
        {
            { (int)BtnFunction.None, "" },
            { (int)BtnFunction.VK_ESCAPE, "ESC" },
            { (int)BtnFunction.VK_F1, "F1" },
            { (int)BtnFunction.VK_F2, "F2" },
            { (int)BtnFunction.VK_F3, "F3" },
            { (int)BtnFunction.VK_F4, "F4" },
            { (int)BtnFunction.VK_F5, "F5" },
            { (int)BtnFunction.VK_F6, "F6" },
            { (int)BtnFunction.VK_F7, "F7" },
            { (int)BtnFunction.VK_F8, "F8" },
            { (int)BtnFunction.VK_F9, "F9" },
            { (int)BtnFunction.VK_F10, "F10" },
            { (int)BtnFunction.VK_F11, "F11" },
            { (int)BtnFunction.VK_F12, "F12" },
            { (int)BtnFunction.VK_SNAPSHOT, "Prt" },
            { (int)BtnFunction.VK_SCROLL, "Scr" },
            { (int)BtnFunction.VK_PAUSE, "Pau" },
            { 108, "Enter" },
            { (int)BtnFunction.VK_OEM_3, "`" },
            { (int)BtnFunction.VK_1, "1" },
            { (int)BtnFunction.VK_2, "2" },
            { (int)BtnFunction.VK_3, "3" },
            { (int)BtnFunction.VK_4, "4" },
            { (int)BtnFunction.VK_5, "5" },
            { (int)BtnFunction.VK_6, "6" },
            { (int)BtnFunction.VK_7, "7" },
            { (int)BtnFunction.VK_8, "8" },
            { (int)BtnFunction.VK_9, "9" },
            { (int)BtnFunction.VK_0, "0" },
            { (int)BtnFunction.VK_OEM_MINUS, "-" },
            { (int)BtnFunction.VK_OEM_PLUS, "=" },
            { (int)BtnFunction.VK_BACK, "Back" },
            { (int)BtnFunction.VK_INSERT, "Ins" },
            { (int)BtnFunction.VK_HOME, "Home" },
            { (int)BtnFunction.VK_PRIOR, "PgUp" },
            { (int)BtnFunction.VK_NUMLOCK, "Num" },
            { (int)BtnFunction.VK_DIVIDE, "/" },
            { (int)BtnFunction.VK_MULTIPLY, "*" },
            { (int)BtnFunction.VK_SUBTRACT, "-" },
            { (int)BtnFunction.VK_TAB, "Tab" },
            { (int)BtnFunction.VK_Q, "Q" },
            { (int)BtnFunction.VK_W, "W" },
            { (int)BtnFunction.VK_E, "E" },
            { (int)BtnFunction.VK_R, "R" },
            { (int)BtnFunction.VK_T, "T" },
            { (int)BtnFunction.VK_Y, "Y" },
            { (int)BtnFunction.VK_U, "U" },
            { (int)BtnFunction.VK_I, "I" },
            { (int)BtnFunction.VK_O, "O" },
            { (int)BtnFunction.VK_P, "P" },
            { (int)BtnFunction.VK_OEM_4, "[" },
            { (int)BtnFunction.VK_OEM_6, "]" },
            { (int)BtnFunction.VK_OEM_5, "\\" },
            { (int)BtnFunction.VK_DELETE , "Del" },
            { (int)BtnFunction.VK_END , "End" },
            { (int)BtnFunction.VK_NEXT , "PgDn" },
            { (int)BtnFunction.VK_NUMPAD7, "7" },
            { (int)BtnFunction.VK_NUMPAD8, "8" },
            { (int)BtnFunction.VK_NUMPAD9, "9" },
            { (int)BtnFunction.VK_ADD, "+" },
            { (int)BtnFunction.VK_CAPITAL, "Caps" },
            { (int)BtnFunction.VK_A, "A" },
            { (int)BtnFunction.VK_S, "S" },
            { (int)BtnFunction.VK_D, "D" },
            { (int)BtnFunction.VK_F, "F" },
            { (int)BtnFunction.VK_G, "G" },
            { (int)BtnFunction.VK_H, "H" },
            { (int)BtnFunction.VK_J, "J" },
            { (int)BtnFunction.VK_K, "K" },
            { (int)BtnFunction.VK_L, "L" },
            { (int)BtnFunction.VK_OEM_1, ";" },
            { (int)BtnFunction.VK_OEM_7, "'" },
            { (int)BtnFunction.VK_RETURN, "Enter" },
            { (int)BtnFunction.VK_NUMPAD4, "4" },
            { (int)BtnFunction.VK_NUMPAD5, "5" },
            { (int)BtnFunction.VK_NUMPAD6, "6" },
            { (int)BtnFunction.VK_LSHIFT, "LShift" },
            { (int)BtnFunction.VK_Z, "Z" },
            { (int)BtnFunction.VK_X, "X" },
            { (int)BtnFunction.VK_C, "C" },
            { (int)BtnFunction.VK_V, "V" },
            { (int)BtnFunction.VK_B, "B" },
            { (int)BtnFunction.VK_N, "N" },
            { (int)BtnFunction.VK_M, "M" },
            { (int)BtnFunction.VK_OEM_COMMA, "," },
            { (int)BtnFunction.VK_OEM_PERIOD, "." },
            { (int)BtnFunction.VK_OEM_2, "/" },
            { (int)BtnFunction.VK_RSHIFT, "RShift" },
            { (int)BtnFunction.VK_UP, "↑" },
            { (int)BtnFunction.VK_NUMPAD1, "1" },
            { (int)BtnFunction.VK_NUMPAD2, "2" },
            { (int)BtnFunction.VK_NUMPAD3, "3" },
            { (int)BtnFunction.VK_LCONTROL, "LCtrl" },
            { (int)BtnFunction.VK_LWIN, "LWin" },
            { (int)BtnFunction.VK_LMENU, "LAlt" },
            { (int)BtnFunction.VK_SPACE, "Space" },
            { (int)BtnFunction.VK_RMENU, "RAlt" },
            { (int)BtnFunction.VK_RWIN, "RWin" },
            { (int)BtnFunction.VK_RCONTROL, "RCtrl" },
            { (int)BtnFunction.VK_LEFT, "←" },
            { (int)BtnFunction.VK_DOWN, "↓" },
            { (int)BtnFunction.VK_RIGHT, "→" },
            { (int)BtnFunction.VK_NUMPAD0, "0" },
            { (int)BtnFunction.VK_DECIMAL, "." }
        };

        /// <summary>
        /// Names for function codes that are not plain keys. Each FindString call runs once, when
        /// the static fields are initialised, so these values are the strings returned at that
        /// moment; later changes to what FindString returns do not reach this dictionary. Every key
        /// here also appears in MediaList.
        /// </summary>
        public static Dictionary<int, string> GetFunctionName = new Dictionary<int, string>
        {
            { 181, Internationalization.FindString("Utility.Main.MediaPlayer") },
            { 179, Internationalization.FindString("Utility.Main.PlayPause") },
            { 177, Internationalization.FindString("Utility.Main.Previous") },
            { 176, Internationalization.FindString("Utility.Main.Next") },
            { 175, Internationalization.FindString("Utility.Main.VolUp") },
            { 174, Internationalization.FindString("Utility.Main.VolDown") },
            { 173, Internationalization.FindString("Utility.Main.Mute") },

            { 205, Internationalization.FindString("Utility.Main.BrigInc") },
            { 204, Internationalization.FindString("Utility.Main.BrigDec") },
            { 207, Internationalization.FindString("Utility.Main.SpeedInc") },
            { 206, Internationalization.FindString("Utility.Main.SpeedDec") },
            { 200, Internationalization.FindString("Utility.Main.Lampeffect") },
            { 202, Internationalization.FindString("Utility.Main.LightColor") },

            { 1, Internationalization.FindString("Utility.Main.LeftButton") },
            { 2, Internationalization.FindString("Utility.Main.RightButton") },
            { 4, Internationalization.FindString("Utility.Main.MidButton") },
            { 6, Internationalization.FindString("Utility.Main.Forward") },
            { 5, Internationalization.FindString("Utility.Main.Backward") }
        };

        /// <summary>
        /// Assigns each function code to a group. The seven codes from 173 to 181 go to group 0,
        /// the six codes from 200 to 207 go to group 1, and the codes 1, 2, 4, 5 and 6 go to group
        /// 3; no code is in group 2. Its keys are exactly those of GetFunctionName, so a code found
        /// in one table can also be found in the other.
        /// </summary>
        public static Dictionary<int, int> MediaList = new Dictionary<int, int>
        {
            { 181,0 },
            { 179,0 },
            { 177,0 },
            { 176,0 },
            { 175,0 },
            { 174,0 },
            { 173,0 },
            { 204,1 },
            { 205,1 },
            { 206,1 },
            { 207,1 },
            { 200,1 },
            { 202,1 },
            { 1,3 },
            { 2,3 },
            { 4,3 },
            { 5,3 },
            { 6,3 }
        };
    }
}
