using System.Windows;

namespace MacroUI
{
    /// <summary>
    /// The macro editor's window, opened by the program's main window.
    /// </summary>
    public class Macro : Window
    {
        public Macro()
        {
            MacroUI macroUI = new MacroUI();
            Content = macroUI;
            Title = Internationalization.FindString("Utility.Macro.MacroManager");
            Width = 900;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Closing during a recording takes the keyboard hook off and saves what was recorded.
            Closing += (s, e) => macroUI.Stop();
        }
    }
}
