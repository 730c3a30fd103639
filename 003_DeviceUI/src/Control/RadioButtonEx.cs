/*
 * Adds a string dependency property, Img, to the standard radio button, with an empty string as
 * its default, so styles and templates can bind to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    public class RadioButtonEx : RadioButton
    {
        public static DependencyProperty ImgProperty = DependencyProperty.Register(
            "Img",
            typeof(string),
            typeof(RadioButtonEx),
            new PropertyMetadata(""));

        /// <summary>
        /// Goes through GetValue and SetValue, so bindings and styles also apply to the value.
        /// </summary>
        public string Img
        {
            get
            {
                return (string)GetValue(ImgProperty);
            }
            set
            {
                SetValue(ImgProperty, value);
            }
        }
    }
}
