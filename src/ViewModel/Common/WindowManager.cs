using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 窗口管理：each window type is registered under a key, so a window is opened only once at a
    /// time. Registering a key again replaces its type.
    /// </summary>
    public static class WindowManager
    {
        private static readonly Dictionary<string, Type> windows = new Dictionary<string, Type>();

        public static void Register<T>(string key) where T : Window
        {
            windows[key] = typeof(T);
        }

        /// <summary>
        /// True when the window registered under key may be opened now, i.e. no window of that type
        /// is shown (one created but not yet shown does not count). A key never registered names no window, so nothing stops it.
        /// </summary>
        public static bool CanOpen(string key)
        {
            Type type = GetWindowType(key);
            return !Application.Current.Windows.OfType<Window>().Any(w => w.GetType() == type && w.IsVisible);
        }

        /// <summary>
        /// The window type registered under key, or null.
        /// </summary>
        public static Type GetWindowType(string key)
        {
            windows.TryGetValue(key, out Type type);
            return type;
        }
    }
}
