using System.Windows;

namespace IXRALIN.资源
{
    /// <summary>
    /// 消息框：a plain WPF message box with the icon for its kind. The text may be a string or a
    /// FindResource result. Calls from other threads are passed to the UI thread.
    /// </summary>
    public static class MessageBox
    {
        private const string Caption = "IXRALIN";

        public static void Show(object message)
        {
            Display(message, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static void Success(object message)
        {
            Display(message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void Warning(object message)
        {
            Display(message, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void Info(object message)
        {
            Display(message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Yes/No question; true when the user answers Yes.
        /// </summary>
        public static bool Ask(object message)
        {
            return Display(message, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        private static MessageBoxResult Display(object message, MessageBoxButton button, MessageBoxImage image)
        {
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                return Application.Current.Dispatcher.Invoke(() => Display(message, button, image));
            }
            return System.Windows.MessageBox.Show(message?.ToString() ?? "", Caption, button, image);
        }
    }
}
