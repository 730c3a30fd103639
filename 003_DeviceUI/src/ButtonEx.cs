/*
 * Adds a string dependency property named Value to the WPF Button, defaulting to an empty string,
 * so each button can carry one extra bindable value.
 */
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI
{
    public class ButtonEx : Button
    {
        public static DependencyProperty ValueProperty =
      DependencyProperty.Register("Value", typeof(string), typeof(ButtonEx), new PropertyMetadata(string.Empty));

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
