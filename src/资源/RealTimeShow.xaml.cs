/*
 * Displays object readings decoded from a raw byte frame as text in a draggable window. The owner
 * passes a close callback to the constructor, then calls Refresh with each frame. Refresh builds
 * the text on the calling thread and hands only the text box update to the UI dispatcher. Closing
 * through the close handler runs the callback before the window closes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXRALIN.资源
{
    /// <summary>
    /// RealTimeShow.xaml 的交互逻辑
    /// </summary>
    public partial class RealTimeShow : Window
    {
        /// <summary>
        /// Callback supplied by the owner; it may be null, in which case closing just closes the
        /// window.
        /// </summary>
        private Action onClose;

        public RealTimeShow(Action action)
        {
            onClose = action;
            InitializeComponent();
        }

        /// <summary>
        /// Reads big-endian 16-bit values from fixed offsets: three objects at 38–67 and three at
        /// 70–99, ten bytes each, with bytes 68–69 not read. The frame must hold at least 100 bytes
        /// or indexing throws. Angles are divided by 10, while distances and sizes are shown raw.
        /// For example, bytes 38=0x01 and 39=0x2C give 300, which is shown as 30.
        /// </summary>
        public void Refresh(byte[] bytes)
        {
            StringBuilder stringBuilder = new StringBuilder();


            stringBuilder.AppendLine("警戒区域物体1角度1:  " + ((Convert.ToDouble(bytes[38] << 8 | bytes[39])) / 10).ToString()
                + " 距离: " + (bytes[40] << 8 | bytes[41]).ToString());

            stringBuilder.AppendLine("警戒区域物体1激光角度2:  " + ((Convert.ToDouble(bytes[42] << 8 | bytes[43])) / 10).ToString()
                + " 距离: " + (bytes[44] << 8 | bytes[45]).ToString()
                + " 尺寸: " + (bytes[46] << 8 | bytes[47]).ToString());

            stringBuilder.AppendLine("警戒区域物体2激光角度1:" + ((Convert.ToDouble(bytes[48] << 8 | bytes[49])) / 10).ToString()
                + " 距离: " + (bytes[50] << 8 | bytes[51]).ToString());

            stringBuilder.AppendLine("警戒区域物体2激光角度2:  " + ((Convert.ToDouble(bytes[52] << 8 | bytes[53])) / 10).ToString()
                + " 距离: " + (bytes[54] << 8 | bytes[55]).ToString()
                + " 尺寸: " + (bytes[56] << 8 | bytes[57]).ToString());

            stringBuilder.AppendLine("警戒区域物体3激光角度1:  " + ((Convert.ToDouble(bytes[58] << 8 | bytes[59])) / 10).ToString()
                + " 距离: " + (bytes[60] << 8 | bytes[61]).ToString());

            stringBuilder.AppendLine("警戒区域物体3激光角度2:  " + ((Convert.ToDouble(bytes[62] << 8 | bytes[63])) / 10).ToString()
                + " 距离: " + (bytes[64] << 8 | bytes[65]).ToString()
                + " 尺寸: " + (bytes[66] << 8 | bytes[67]).ToString());


            stringBuilder.AppendLine("危险区域物体1角度1:  " + ((Convert.ToDouble(bytes[70] << 8 | bytes[71])) / 10).ToString()
                + " 距离: " + (bytes[72] << 8 | bytes[73]).ToString());

            stringBuilder.AppendLine("危险区域物体1角度2:  " + ((Convert.ToDouble(bytes[74] << 8 | bytes[75])) / 10).ToString()
                + " 距离: " + (bytes[76] << 8 | bytes[77]).ToString()
                + " 尺寸: " + (bytes[78] << 8 | bytes[79]).ToString());

            stringBuilder.AppendLine("危险区域物体2角度1:" + ((Convert.ToDouble(bytes[80] << 8 | bytes[81])) / 10).ToString()
                + " 距离: " + (bytes[82] << 8 | bytes[83]).ToString());

            stringBuilder.AppendLine("危险区域物体2角度2:  " + ((Convert.ToDouble(bytes[84] << 8 | bytes[85])) / 10).ToString()
                + " 距离: " + (bytes[86] << 8 | bytes[87]).ToString()
                + " 尺寸: " + (bytes[88] << 8 | bytes[89]).ToString());

            stringBuilder.AppendLine("危险区域物体3角度1:  " + ((Convert.ToDouble(bytes[90] << 8 | bytes[91])) / 10).ToString()
                + " 距离: " + (bytes[92] << 8 | bytes[93]).ToString());

            stringBuilder.AppendLine("危险戒区域物体3角度2:  " + ((Convert.ToDouble(bytes[94] << 8 | bytes[95])) / 10).ToString()
                + " 距离: " + (bytes[96] << 8 | bytes[97]).ToString()
                + " 尺寸: " + (bytes[98] << 8 | bytes[99]).ToString());

            // Invoke blocks the caller until the UI thread has set the text. If
            // Application.Current is null, nothing is shown. ScrollToEnd keeps the last line in
            // view.
            Application.Current?.Dispatcher.Invoke(new Action(() =>
            {
                RealTimeTextBox.Text = stringBuilder.ToString();
                RealTimeTextBox.ScrollToEnd();
            }));

        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window only while the left button stays down, which is why it
            // runs from the button-down handler.
            DragMove();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            // The callback runs before Close, so the owner is notified while the window still
            // exists.
            onClose?.Invoke();
            Close();
        }
    }
}
