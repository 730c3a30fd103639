/*
 * Turns a bracketed, row-by-row keyboard description into a WPF Grid of positioned key controls,
 * and holds the layout strings and label-to-code tables used with it. GetLayoutGrid first cuts the
 * text into row segments at the brackets and splits each row on commas into option tokens and
 * quoted labels. It then walks the tokens with a running X/Y cursor: options shift the cursor or
 * size the next key, and each label calls SetKey (radio buttons) or SetKey_chk (check boxes),
 * which place the control by margin and advance X. Relation_Table maps the labels that parsing
 * produces to numeric code strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace DeviceUI
{
    public class Layout_Box
    {
        /// <summary>
        /// Six rows, each a bracketed list of quoted labels with brace options before the key they
        /// affect. x:n shifts the cursor by n key units and w:n widens the next key only, while a:n
        /// is parsed but has no effect in GetLayoutGrid. The label "&lt;," is split by the comma
        /// parsing and ends up as "&lt;".
        /// </summary>
        public static string Apx_LayoutStr = "[{" + "a:7},\"Esc\",{x:0.5},\"F1\",\"F2\",\"F3\",\"F4\",\"F5\",\"F6\",\"F7\",\"F8\",\"F9\",\"F10\"],\r\n" +
                                                "[{a:4},\"`~\",\"1\",\"2\",\"3\",\"4\",\"5\",\"6\",\"7\",\"8\",\"9\",\"0\",\"-_\",\"=+\",{a:6,w:2},\"Backspace\",\"Home\"],\r\n" +
                                                "[{a:4,w:1.5},\"Tab\",\"Q\",\"W\",\"E\",\"R\",\"T\",\"Y\",\"U\",\"I\",\"O\",\"P\",\"{[\",\"}]\",{w:1},{x:1.5},\"PgUp\"],\r\n" +
                                                "[{a:4,w:1.75},\"Caps Lock\",\"A\",\"S\",\"D\",\"F\",\"G\",\"H\",\"J\",\"K\",\"L\",\":;\",\"'\",\"|\\\",{a:6,w:1.25},\"Enter\",\"PgDn\"],\r\n" +
                                                "[{w:1.25},\"LShift\",\"\\|\",\"Z\",\"X\",\"C\",\"V\",\"B\",\"N\",\"M\",\"<,\",\">.\",\"?/\",{a:6,w:1.75},\"RShift\",{a:7},\"↑\",{a:6},\"Delete\"],\r\n" +
                                                "[{w:1.25},\"LCtrl\",{w:1.25},\"Win\",{w:1.25},\"LAlt\",{a:7,w:6.25},\"—————\",{a:6},\"RAlt\",\"Fn\",\"RCtrl\",{a:7},\"←\",\"↓\",\"→\"]\r\n";


        /// <summary>
        /// Labels for the same grid when the Fn layer is shown. Single-space labels keep their
        /// slots, because only zero-length labels are dropped.
        /// </summary>
        public static string Apx_Fn_LayoutStr = "[{" + "a:7},\" \",{x:0.5},\"light-\",\"light+\",\"DeskView\",\"Search\",\"VoiceDictation\",\"Media\",\"Previous\",\"Play\",\"Next\",\"Calculator\"],\r\n" +
                                                  "[{a:4},\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",{a:6,w:2},\" \",\" \"],\r\n" +
                                                  "[{a:4,w:1.5},\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",{w:1},{x:1.5},\" \"],\r\n" +
                                                  "[{a:4,w:1.75},\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",{a:6,w:1.25},\" \",\" \"],\r\n" +
                                                  "[{w:1.25},\"Quick Tap\",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",\" \",{a:6,w:1.75},\" \",{a:7},\"ChangeLED\",{a:6},\" \"],\r\n" +
                                                  "[{w:1.25},\" \",{w:1.25},\"Lock/Unlock\",{w:1.25},\" \",{a:7,w:6.25},\" \",{a:6},\" \",\"Fn\",\" \",{a:7},\"speed-\",\"LED_ONOFF\",\"speed+\"]\r\n";


        /// <summary>
        /// Identical to Apx_LayoutStr except that the space bar uses w:6.36 instead of 6.25. In
        /// SetKey it is therefore 254.4 wide rather than 250, and the keys after it shift right by
        /// 4.4.
        /// </summary>
        public static string Apx_Cus_LayoutStr = "[{" + "a:7},\"Esc\",{x:0.5},\"F1\",\"F2\",\"F3\",\"F4\",\"F5\",\"F6\",\"F7\",\"F8\",\"F9\",\"F10\"],\r\n" +
                                                "[{a:4},\"`~\",\"1\",\"2\",\"3\",\"4\",\"5\",\"6\",\"7\",\"8\",\"9\",\"0\",\"-_\",\"=+\",{a:6,w:2},\"Backspace\",\"Home\"],\r\n" +
                                                "[{a:4,w:1.5},\"Tab\",\"Q\",\"W\",\"E\",\"R\",\"T\",\"Y\",\"U\",\"I\",\"O\",\"P\",\"{[\",\"}]\",{w:1},{x:1.5},\"PgUp\"],\r\n" +
                                                     "[{a:4,w:1.75},\"Caps Lock\",\"A\",\"S\",\"D\",\"F\",\"G\",\"H\",\"J\",\"K\",\"L\",\":;\",\"'\",\"|\\\",{a:6,w:1.25},\"Enter\",\"PgDn\"],\r\n" +
                                                     "[{w:1.25},\"LShift\",\"\\|\",\"Z\",\"X\",\"C\",\"V\",\"B\",\"N\",\"M\",\"<,\",\">.\",\"?/\",{a:6,w:1.75},\"RShift\",{a:7},\"↑\",{a:6},\"Delete\"],\r\n" +
                                                     "[{w:1.25},\"LCtrl\",{w:1.25},\"Win\",{w:1.25},\"LAlt\",{a:7,w:6.36},\"—————\",{a:6},\"RAlt\",\"Fn\",\"RCtrl\",{a:7},\"←\",\"↓\",\"→\"]\r\n";


        /// <summary>
        /// Same geometry as Apx_Cus_LayoutStr, with several labels replaced by names such as V_dn,
        /// V_mute, Quick Tap and num_., which are keyed in Fn_KeyBox but not in Normal_KeyBox.
        /// </summary>
        public static string Apx_CusFn_LayoutStr = "[{" + "a:7},\"Esc\",{x:0.5},\"F1\",\"F2\",\"F3\",\"F4\",\"F5\",\"F6\",\"F7\",\"F8\",\"F9\",\"F10\"],\r\n" +
                                                     "[{a:4},\"`~\",\"1\",\"2\",\"3\",\"4\",\"5\",\"6\",\"7\",\"8\",\"9\",\"0\",\"-_\",\"=+\",{a:6,w:2},\"Backspace\",\"Home\"],\r\n" +
                                                     "[{a:4,w:1.5},\"Tab\",\"Q\",\"W\",\"E\",\"R\",\"T\",\"Y\",\"U\",\"I\",\"O\",\"P\",\"V_dn\",\"V_up\",{w:1},{x:1.5},\"PgUp\"],\r\n" +
                                                     "[{a:4,w:1.75},\"Caps Lock\",\"A\",\"S\",\"D\",\"F\",\"G\",\"H\",\"J\",\"K\",\"L\",\"/\",\"*\",\"V_mute\",{a:6,w:1.25},\"Enter\",\"PgDn\"],\r\n" +
                                                     "[{w:1.25},\"Quick Tap\",\"\\|\",{a:4},\"Z\",\"X\",\"C\",\"V\",\"B\",\"N\",\"M\",\"<,\",\">.\",\"num_.\",{a:6,w:1.75},\"RShift\",{a:7},\"↑\",{a:6},\"Delete\"],\r\n" +
                                                     "[{w:1.25},\"LCtrl\",{w:1.25},\"Win\",{w:1.25},\"LAlt\",{a:7,w:6.36},\"—————\",{a:6},\"RAlt\",\"Fn\",\"RCtrl\",{a:7},\"←\",\"↓\",\"→\"]\r\n";
        /// <summary>
        /// Type 0 builds RadioButtons through SetKey and Type 1 builds CheckBoxes through
        /// SetKey_chk. Any other value still parses the layout but adds no controls. Any exception
        /// is shown in a message box, and the grid built so far is still returned.
        /// </summary>
        public static Grid GetLayoutGrid(string Layout, Style style, int Type = 0)
        {
            var mm = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            Grid LayoutGrid = new Grid();
            List<string> KLXSplit = new List<string>();
            int si = 0;
            int ei = 0;
            int oldi = 0;

            try
            {
                // si holds the current row's opening bracket and ei its closing bracket. A closing
                // bracket counts only when followed by a comma, or when it falls in the last three
                // characters. A '[' inside a later row's label, such as "{[", leaves si alone
                // because si is already nonzero.
                for (int o = 0; o < Layout.Length; o++)
                {
                    char c = Layout[o];
                    char nextc = Layout[o];

                    if (Layout.Length > o + 1)
                    {
                        nextc = Layout[o + 1];
                    }

                    if (c == '[' && si == 0)
                    {
                        si = o;
                    }
                    else if ((o < Layout.Length - 3 ? (c == ']' && nextc == ',') : (c == ']')) && ei == 0 || Layout.Length - 1 == o)
                    {
                        int start = 0;
                        int endlengh = 0;
                        ei = o;
                        // For the strings above, this branch runs only at the final character,
                        // after the last row has closed. start is then one past that bracket and
                        // the length is clamped to 0 below, so an empty segment becomes an empty
                        // row that only advances Y.
                        if (si < oldi)
                        {
                            start = oldi + 2;
                            endlengh = ei - si - 1;
                        }
                        else
                        {
                            start = si + 1;
                            endlengh = ei - si - 1;
                        }

                        // Keeps Substring inside the string; for the final segment, start plus
                        // length would otherwise run past the end.
                        if (endlengh + start > Layout.Length - 1)
                        {
                            endlengh = Layout.Length - start - 1;
                        }

                        KLXSplit.Add(Layout.Substring(start, endlengh));
                        oldi = ei;
                        si = 0;
                        ei = 0;
                    }
                }
                List<JArray> LayoutList = new List<JArray>();
                for (int i = 0; i < KLXSplit.Count; i++)
                {
                    // Splitting on every comma breaks {a:4,w:1.5} into "{a:4" and "w:1.5}". The
                    // first has no closing brace, no x: or w: and no quote, so it is dropped; the
                    // second is kept as an option.
                    string[] Layout_Kstr = KLXSplit[i].Split(',');
                    JArray KeyList = new JArray();
                    for (int j = 0; j < Layout_Kstr.Length; j++)
                    {
                        if (Layout_Kstr[j].Contains("<"))
                        {
                            Layout_Kstr[j] = Layout_Kstr[j].Replace("<\\n", "<\\n,");
                        }

                        // Tokens with both braces, or containing x: or w:, become Option entries,
                        // and other quoted tokens become KeyName entries without their quotes. A
                        // split-off y: or h: fragment that lacks both braces matches none of these
                        // and is dropped.
                        if (Layout_Kstr[j].Contains("{") && Layout_Kstr[j].Contains("}"))
                        {
                            JObject m = new JObject();
                            m["Option"] = Layout_Kstr[j].ToString();
                            KeyList.Add(m);
                        }
                        else if (Layout_Kstr[j].Contains("x:"))
                        {
                            JObject m = new JObject();
                            m["Option"] = Layout_Kstr[j].ToString();
                            KeyList.Add(m);
                        }
                        else if (Layout_Kstr[j].Contains("w:"))
                        {
                            JObject m = new JObject();
                            m["Option"] = Layout_Kstr[j].ToString();
                            KeyList.Add(m);
                        }
                        else if (Layout_Kstr[j].Contains("\""))
                        {
                            JObject m = new JObject();
                            string str = Layout_Kstr[j].Replace("\"", "");
                            m["KeyName"] = str;
                            // An empty label is kept at j = 0, or when the previous token contains
                            // x, y, w or h. This drops the lone quote left over from splitting
                            // "<,", which would otherwise become a blank key.
                            if (j > 0 && str.Length == 0)
                            {
                                //自訂按鍵Key特判
                                if (Layout_Kstr[j - 1].Contains("x") || Layout_Kstr[j - 1].Contains("y")
                                    || Layout_Kstr[j - 1].Contains("w") || Layout_Kstr[j - 1].Contains("h"))
                                {
                                    KeyList.Add(m);
                                }
                            }
                            else
                            {
                                KeyList.Add(m);
                            }
                        }
                    }
                    LayoutList.Add(KeyList);
                }
                // The cursor starts at (2, 2), and one key unit is 40 for x and y offsets. w_W and
                // h_H size only the next key and return to 1 once it is placed.
                double KeyX = 40;
                double KeyY = 40;
                double X = 2;
                double Y = 2;
                bool h_flag = false;
                double h_H = 1;
                bool w_flag = false;
                double w_W = 1; ;
                for (int i = 0; i < LayoutList.Count; i++)
                {
                    JArray KeyList = LayoutList[i];
                    for (int j = 0; j < KeyList.Count; j++)
                    {
                        JObject key = KeyList[j] as JObject;
                        if (key.ContainsKey("KeyName"))
                        {
                            if (h_flag || w_flag)
                            {
                                if (Type == 0)
                                {
                                    SetKey(key["KeyName"].ToString(), ref X, ref Y, ref LayoutGrid, style, w_W, h_H);
                                }
                                else if (Type == 1)
                                {
                                    SetKey_chk(key["KeyName"].ToString(), ref X, ref Y, ref LayoutGrid, style, w_W, h_H);
                                }
                                h_flag = false;
                                h_H = 1;
                                w_flag = false;
                                w_W = 1;
                            }
                            else
                            {
                                if (Type == 0)
                                {
                                    SetKey(key["KeyName"].ToString(), ref X, ref Y, ref LayoutGrid, style, 1, 1);
                                }
                                else if (Type == 1)
                                {
                                    SetKey_chk(key["KeyName"].ToString(), ref X, ref Y, ref LayoutGrid, style, 1, 1);
                                }
                            }
                        }
                        else if (key.ContainsKey("Option"))
                        {
                            // Braces are stripped and the text is split at the colon. TryParse
                            // overwrites the -1 with 0 on failure, so w:abc gives a zero-width
                            // key. The en-US culture makes 1.5 read as 1.5 under any UI culture.
                            string Option = key["Option"].ToString().Trim();
                            Option = Option.Replace("{", "").Replace("}", "");
                            if (Option.Contains(":"))
                            {
                                string keyStrTemp = Option.Split(':')[0].Trim();
                                string keyStrTemp2 = Option.Split(':')[1].Trim();
                                double KeyValueTemp = -1;
                                double.TryParse(keyStrTemp2, NumberStyles.Any, new CultureInfo("en-US"), out KeyValueTemp);



                                if (keyStrTemp == "x")
                                {
                                    // Example: on the first row Esc is placed at X = 2 and moves X
                                    // to 42; {x:0.5} then adds 20, so F1 starts at 62.
                                    X += KeyValueTemp * KeyX;
                                }
                                if (keyStrTemp == "y")
                                {
                                    Y += KeyValueTemp * KeyY;
                                }
                                if (keyStrTemp == "w")
                                {
                                    w_flag = true;
                                    w_W = KeyValueTemp;
                                }
                                else if (keyStrTemp == "h")
                                {
                                    h_flag = true;
                                    h_H = KeyValueTemp;
                                }


                            }
                        }
                    }

                    // Each row restarts at X = 2 and moves down one key height; y options add to
                    // this.
                    X = 2;
                    Y += 40;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return LayoutGrid;
        }

        /// <summary>
        /// Places a 40-unit RadioButton, scaled by the ratios, at the cursor. Its left/top aligned
        /// Margin acts as an absolute position inside the Grid's single cell. X advances by the
        /// key's width and Y is left unchanged; for example, w:1.5 gives a 60-wide key and moves X
        /// by 60.
        /// </summary>
        public static void SetKey(string keyName, ref double X, ref double Y, ref Grid LayoutGrid, Style style, double W_ratio = 1, double H_ratio = 1)
        {
            RadioButton keyButton = new RadioButton();
            keyButton.Width = 40 * W_ratio;
            keyButton.Height = 40 * H_ratio;
            if (!keyName.Contains("\\n"))
            {
                // A literal backslash-n in the label becomes a line break when the label contains
                // "Page", and a space otherwise.
                keyButton.Content = keyName.Contains("Page") ? keyName.Replace("\\n", System.Environment.NewLine) : keyName.Replace("\\n", " ");
            }
            else
            {
                keyButton.Content = keyName.Contains("Page") ? keyName.Replace("\\n", System.Environment.NewLine) : keyName.Replace("\\n", " ");
            }
            // The apostrophe key is shown as " ', which is also the label Relation_Table uses for
            // it.
            if (keyName == "'")
            {
                keyButton.Content = "\" '";
            }
            keyButton.Margin = new Thickness(X, Y, 0, 0);
            X += keyButton.Width;
            keyButton.HorizontalAlignment = HorizontalAlignment.Left;
            keyButton.VerticalAlignment = VerticalAlignment.Top;
            // This local Background outranks any Background setter or trigger in the assigned
            // style.
            keyButton.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#404040"));

            keyButton.Style = style;
            LayoutGrid.Children.Add(keyButton);
        }
        /// <summary>
        /// Same placement for CheckBoxes, but each box is 39 units per ratio and X advances by its
        /// width plus 1. A 1-unit key still steps 40, while w:2 gives a 78-wide box and a 79 step,
        /// one less than SetKey.
        /// </summary>
        public static void SetKey_chk(string keyName, ref double X, ref double Y, ref Grid LayoutGrid, Style style, double W_ratio = 1, double H_ratio = 1)
        {
            CheckBox keyButton = new CheckBox();
            keyButton.Width = 39 * W_ratio;
            keyButton.Height = 39 * H_ratio;
            if (!keyName.Contains("\\n"))
            {
                keyButton.Content = keyName.Contains("Page") ? keyName.Replace("\\n", System.Environment.NewLine) : keyName.Replace("\\n", " ");
            }
            else
            {
                keyButton.Content = keyName.Contains("Page") ? keyName.Replace("\\n", System.Environment.NewLine) : keyName.Replace("\\n", " ");
            }
            if (keyName == "'")
            {
                keyButton.Content = "\" '";
            }
            keyButton.Margin = new Thickness(X, Y, 0, 0);
            X += (keyButton.Width + 1);
            keyButton.HorizontalAlignment = HorizontalAlignment.Left;
            keyButton.VerticalAlignment = VerticalAlignment.Top;
            keyButton.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#404040"));
            keyButton.Style = style;
            LayoutGrid.Children.Add(keyButton);
        }
    }
    /// <summary>
    /// Maps each label produced by GetLayoutGrid's parsing to a numeric code string. Keys follow
    /// the parsed form, so "&lt;," appears as "&lt;" and the apostrophe as " '. A label with no
    /// entry, such as a blank slot, gives null from the Hashtable indexer.
    /// </summary>
    public class Relation_Table
    {
        public static Hashtable Normal_KeyBox = new Hashtable() {
    {"Esc","27"},{"F1","112"},{"F2","113"},{"F3","114"},{"F4","115"},{"F5","116"},{"F6","117"},{"F7","118"},{"F8","119"},{"F9","120"},{"F10","121"},
    {"`~","192"},{"1","49"},{"2","50"},{"3","51"},{"4","52"},{"5","53"},{"6","54"},{"7","55"},{"8","56"},{"9","57"},{"0","48"},
    {"-_","189"},{"=+","187"},{"Backspace","8"},{"Home","36"},
    {"Tab","9"},{"Q","81"},{"W","87"},{"E","69"},{"R","82"},{"T","84"},{"Y","89"},{"U","85"},{"I","73"},{"O","79"},{"P","80"},{"{[","219"},
    {"}]","221"},{"PgUp","33"},
    {"Caps Lock","20"},{"A","65"},{"S","83"},{"D","68"},{"F","70"},{"G","71"},{"H","72"},{"J","74"},{"K","75"},{"L","76"},{":;","186"},
    {"\" '","222"},{"|\\","220"},{"Enter","13"},{"PgDn","34"},
    {"LShift","160"},{"\\|","226"},{"Z","90"},{"X","88"},{"C","67"},{"V","86"},{"B","66"},{"N","78"},{"M","77"},{"<","188"},{">.","190"},{"?/","191"},
    {"RShift","161"},{"↑","38"},{"Delete","46"},
    {"LCtrl","162"},{"Win","91"},{"LAlt","164"},{"—————","32"},{"RAlt","165"},{"Fn","245"},{"RCtrl","163"},{"←","37"},{"↓","40"},{"→","39"}
        };
        /// <summary>
        /// Repeats many base entries with the same codes and adds entries for Fn-layer labels such
        /// as light-, V_mute and LED_ONOFF.
        /// </summary>
        public static Hashtable Fn_KeyBox = new Hashtable() {
    {"Esc","27"},{"light-","204"},{"light+","205"},{"DeskView","232"},{"Search","170"},{"VoiceDictation","233"},{"Media","185"},{"Previous","177"},{"Play","179"},{"Next","176"},{"Calculator","184"},
    {"`~","192"},{"1","49"},{"2","50"},{"3","51"},{"4","52"},{"5","53"},{"6","54"},{"7","55"},{"8","56"},{"9","57"},{"0","48"},
    {"-_","189"},{"=+","187"},{"Backspace","8"},{"Home","36"},
    {"Tab","9"},{"Q","81"},{"W","87"},{"E","69"},{"R","82"},{"T","84"},{"Y","89"},{"U","85"},{"I","73"},{"O","79"},{"P","80"},{"V_dn","174"},{"V_up","175"},
    {"V_mute","173"},{"PgUp","33"},
    {"Caps Lock","20"},{"A","65"},{"S","83"},{"D","68"},{"F","70"},{"G","71"},{"H","72"},{"J","74"},{"K","75"},{"L","76"},{"/","111"},{"*","106"},
    {"Enter","13"},{"PgDn","34"},
    {"Quick Tap","240"},{"\\|","226"},{"Z","90"},{"X","88"},{"C","67"},{"V","86"},{"B","66"},{"N","78"},{"M","77"},{"<","188"},{">.","190"},{"num_.","110"},
    {"RShift","161"},{"ChangeLED","202"},{"Delete","46"},
    {"LCtrl","162"},{"Win","91"},{"LAlt","164"},{"—————","32"},{"RAlt","165"},{"Fn","245"},{"RCtrl","163"},{"speed-","206"},{"LED_ONOFF","208"},{"speed+","207"}

        };
        public Hashtable NormalKey = new Hashtable();

    }
}
