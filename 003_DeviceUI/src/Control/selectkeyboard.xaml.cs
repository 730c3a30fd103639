/*
 * A modal key picker. On load it collects the radio buttons placed directly in the kk panel, plus
 * those one level down inside its WrapPanels. On OK it reads the checked button's Tag as a byte
 * key code and its Content as display text. Callers read KeyCode and KeyStr after ShowDialog
 * returns true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// SelectKeyBoard.xaml 的互動邏輯
    /// </summary>
    public partial class SelectKeyBoard : Window
    {
        public byte KeyCode = 0;
        public string KeyStr;

        public SelectKeyBoard()
        {
            InitializeComponent();
            this.btnOK.Content = Internationalization.FindString("Utility.DKS.Select");
        }


        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Takes the first checked button in collection order. The list stays empty until
            // Window_Loaded has run.
            var radioButton = this.radioButtons.ToList().Find(v => v.IsChecked == true);
            if (radioButton != null)
            {
                // Convert.ToByte throws unless the Tag converts to a value from 0 to 255; for
                // example, a Tag of "65" gives 65.
                this.KeyCode = Convert.ToByte(radioButton.Tag);
                this.KeyStr = radioButton.Content.ToString();
            }
            else
            {
                // With nothing checked, OK still returns true, but with key code 0 and empty text.
                this.KeyCode = 0;
                this.KeyStr = "";
            }
            this.DialogResult = true;
            this.Close();
        }


        private System.Collections.Generic.List<RadioButton> radioButtons = new System.Collections.Generic.List<RadioButton>();
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only direct children and WrapPanel children are searched; buttons nested deeper are
            // not collected.
            foreach (var item in this.kk.Children)
            {
                if (item is RadioButton)
                    radioButtons.Add(item as RadioButton);
                else if (item is WrapPanel)
                {
                    foreach (var child in (item as WrapPanel).Children)
                        if (child is RadioButton)
                            radioButtons.Add(child as RadioButton);
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing picks nothing: the button keeps its key.
            this.DialogResult = false;
            this.Close();
        }
    }
}
