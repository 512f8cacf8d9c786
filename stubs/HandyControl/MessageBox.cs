// Stands in for HandyControl's MessageBox (HandyControl is not served): a plain WPF message box.
using System.Windows;

namespace HandyControl.Controls
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return System.Windows.MessageBox.Show(messageBoxText);
        }

        public static MessageBoxResult Error(string messageBoxText)
        {
            return System.Windows.MessageBox.Show(messageBoxText, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
