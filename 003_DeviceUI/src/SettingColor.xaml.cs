/*
 * Shows a colour-picking window over a grid image. The constructor copies the image source's
 * pixels into the GDI+ bitmap Map, and the window's Closed event disposes it. A left click moves
 * the marker dot, reads the clicked pixel from Map, and shows that colour as the text and
 * background of lbRGB. The OK handler sets DialogResult to true, which closes a window shown with
 * ShowDialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeviceUI
{
    /// <summary>
    /// SettingColor.xaml 的互動邏輯
    /// </summary>
    public partial class SettingColor : Window
    {
        public System.Drawing.Bitmap Map;

        public SettingColor()
        {
            InitializeComponent();

            GetMap();
            // Releases the bitmap's unmanaged memory once the window has closed.
            Closed += (s, e) => Map.Dispose();
        }
        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window; WPF throws InvalidOperationException if the
            // window was not opened with ShowDialog.
            DialogResult = true;
        }
        
        /// <summary>
        /// Copies the grid image into a 32bpp premultiplied-ARGB bitmap of the same pixel size.
        /// Clicks read their colour from this bitmap.
        /// </summary>
        public void GetMap()
        {
            var bitmapSource = (BitmapSource)imgColorGrid.Source;

            Map = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            var data = Map.LockBits(new System.Drawing.Rectangle(0, 0, Map.Width, Map.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, Map.PixelFormat);
            bitmapSource.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            Map.UnlockBits(data);
        }

        private void imgColorGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var XY = e.GetPosition(imgColorGrid);
                // The dot's top-left is the click point plus the fixed offsets 88 and 68, minus
                // half of 28 (14). For example, a click at (10, 20) puts the dot at left 64 and
                // top 94.
                Canvas.SetTop(imgColorGridDot, XY.Y + 88 - (28 / 2));
                Canvas.SetLeft(imgColorGridDot, XY.X + 68 - (28 / 2));
                // The point is already relative to the grid image; it is clamped into the bitmap.
                int pixelX = Math.Max(0, Math.Min(Map.Width - 1, (int)XY.X));
                int pixelY = Math.Max(0, Math.Min(Map.Height - 1, (int)XY.Y));
                // For example, on a 300 by 300 bitmap a click at (-3, 500) reads pixel (0, 299).
                var RGB = Map.GetPixel(pixelX, pixelY);
                Color c = System.Windows.Media.Color.FromArgb(RGB.A, RGB.R, RGB.G, RGB.B);
                // Color.ToString gives #AARRGGBB hex text, such as #FFFF0000 for opaque red.
                lbRGB.Content = c.ToString();
                lbRGB.Background = new SolidColorBrush(c);

            }
        }
    }
}
