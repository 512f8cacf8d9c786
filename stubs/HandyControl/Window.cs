// Stands in for HandyControl.Windows.Window (HandyControl is not served): the window that holds an element.
using System.Windows;

namespace HandyControl.Windows
{
    public static class Window
    {
        public static System.Windows.Window GetWindow(DependencyObject dependencyObject)
        {
            return System.Windows.Window.GetWindow(dependencyObject);
        }
    }
}
