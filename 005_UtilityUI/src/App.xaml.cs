using System.Windows;

namespace UtilityUI
{
    /// <summary>
    /// App.xaml 的交互逻辑: MainWindow (StartupUri) is the application's main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Before StartupUri creates MainWindow, so its texts are found.
            Internationalization.Instance.Initialize();
        }
    }
}
