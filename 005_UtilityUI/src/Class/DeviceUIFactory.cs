using System.Windows.Controls;
using DeviceUILibrary;

namespace UtilityUI.Class
{
    /// <summary>
    /// Makes and removes the device UIs that MainWindow shows.
    /// </summary>
    public class DeviceUIFactory
    {
        /// <summary>
        /// The plug-in's DeviceUI.Device object is itself the device's UI (a UserControl).
        /// </summary>
        public object CreateUIObject(object objDevice)
        {
            return objDevice;
        }

        /// <summary>
        /// Takes a removed device's UI (null if it was never built) out of the content control that shows it.
        /// </summary>
        public void DestroyUIObject(UserControl ucDeviceUI, DeviceCLS clsDevice)
        {
            if (ucDeviceUI?.Parent is ContentControl ctrlHost)
                ctrlHost.Content = null;
        }
    }
}
