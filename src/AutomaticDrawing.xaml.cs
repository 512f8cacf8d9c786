using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXRALIN
{
    /// <summary>
    /// Interaction logic for AutomaticDrawing.xaml
    /// </summary>
    public partial class AutomaticDrawing : Window
    {
        public AutomaticDrawing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by the caller before OK is clicked. OK invokes it without a null check.
        /// </summary>
        public System.Action<bool,int> action;

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (AutomaticDraw.IsChecked.Value)
            {
                // The clearance is truncated to int, so 12.7 is passed as 12.
                action.Invoke(true, (int)DistanceFromObstacles.Value);
                this.Close();
            }
            else
            {
                action.Invoke(false, (int)DistanceFromObstacles.Value);
                this.Close();
            }
        }

        private void Rlimitnumber(object sender, TextCompositionEventArgs e)
        {
            var upDown = sender as HandyControl.Controls.NumericUpDown;
            // Only a single digit keystroke is accepted. The check uses the current Value, so with
            // 60 shown, typing 7 gives 607 > 500 and the value is set to 500. Any other input
            // resets the value to 0. A rejected keystroke is marked handled, so it is not inserted.
            if (e.Text.Length == 1 && System.Convert.ToChar(e.Text) >= '0' && System.Convert.ToChar(e.Text) <= '9')
            {
                if (upDown.Value * 10 + System.Convert.ToInt32(e.Text) > 500)
                {
                    HandyControl.Controls.MessageBox.Show("输入不正确请重新输入!");
                    upDown.Value = 500;
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                HandyControl.Controls.MessageBox.Show("输入不正确请重新输入!");
                upDown.Value = 0;
                e.Handled = true;
                return;
            }
        }
    }
}
