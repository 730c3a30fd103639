/*
 * A window with no logic of its own beyond loading its XAML layout.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// FrmSetKeyDistance.xaml 的互動邏輯
    /// </summary>
    public partial class FrmSetKeyDistance : Window
    {
        public FrmSetKeyDistance()
        {
            InitializeComponent();
        }
    }
}
