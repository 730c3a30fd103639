using System.Windows.Controls;
using System.Windows.Input;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.UserControls;
using UtilityUI.Views;

namespace UtilityUI.GarlaTor
{
    /// <summary>
    /// GarlaTorLoginCMC.xaml 的交互逻辑
    /// </summary>
    public partial class GarlaTorLoginCMC : UserControl
    {
        public MainWindow g_wpfMainWindow;

        public GarlaTorLoginCMC()
        {
            InitializeComponent();
        }
       
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies the wheel data into a new bubbling MouseWheel event raised from this control,
            // so handlers above it receive the scroll.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as UserControl).RaiseEvent(eventArg);
        }
    }
}
