using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Controls;

using DeviceUILibrary;

using DeviceUI.SDK;

using Window = System.Windows.Window;
using System.Windows.Interop;
using Point = System.Windows.Point;
using Grid = System.Windows.Controls.Grid;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using TabControl = System.Windows.Controls.TabControl;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Net.NetworkInformation;
using Slider = System.Windows.Controls.Slider;
using System.Drawing.Imaging;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace DeviceUI
{
    /// <summary>
    /// DeviceUI.xaml 的互動邏輯
    /// </summary>
    public partial class Device : UserControl, DeviceUILibrary.IDeviceAction
    {



    }
}
