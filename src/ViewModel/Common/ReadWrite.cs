using Microsoft.Win32;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 注册表读写：the program's values under HKEY_CURRENT_USER\Software\IXRALIN (language, user,
    /// admin, state).
    /// </summary>
    public static class ReadWrite
    {
        private const string KeyPath = @"Software\IXRALIN";

        /// <summary>
        /// True when the program's registry item has been written: the key exists and holds the
        /// admin password, which the login window writes together with the language on first use.
        /// </summary>
        public static bool IsRegeditItemExist()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key != null && key.GetValue("admin") != null;
            }
        }

        /// <summary>
        /// Returns the value stored under name, or an empty string when there is none, so callers
        /// can compare it directly.
        /// </summary>
        public static string Registry_get(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key?.GetValue(name)?.ToString() ?? "";
            }
        }

        /// <summary>
        /// Stores value under name, creating the key when needed.
        /// </summary>
        public static void Registry_Set(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }
    }
}
