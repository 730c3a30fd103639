using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace MacroUI
{
    public static class MacroHelp
    {
        /// <summary>Key names: row 0, column "CODE_" + the virtual-key code as two hex digits.</summary>
        public static DataTable DataTable;

        /// <summary>Reads the key names from MacroKey.xml in the program's folder; codes it doesn't name read as "".</summary>
        public static void ConvertXMLToDataSet()
        {
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MacroKey.xml"));
            DataTable = dataSet.Tables[0];
            for (int code = 0; code < 256; code++)
            {
                if (!DataTable.Columns.Contains("CODE_" + code.ToString("X2")))
                    DataTable.Columns.Add("CODE_" + code.ToString("X2"));
            }
        }

        /// <summary>Text of a fixed byte field, UTF-8 name or UTF-16 ID: the zero bytes are dropped.</summary>
        public static string GetStrID(byte[] data)
        {
            return Encoding.UTF8.GetString(data.Where(b => b != 0).ToArray());
        }

        /// <summary>A key-table value: the state (1 down, 0 up) in bit 15, the span in 5 ms units below.</summary>
        public static ushort set16_bit(int span, int state)
        {
            return (ushort)((state << 15) | (span & 0x7FFF));
        }

        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is T element && (string.IsNullOrEmpty(name) || element.Name == name))
                    return element;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>The nearest descendant of type T, breadth first.</summary>
        public static T FindChildOfType<T>(DependencyObject root) where T : DependencyObject
        {
            Queue<DependencyObject> queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    if (child is T found)
                        return found;
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }
}
