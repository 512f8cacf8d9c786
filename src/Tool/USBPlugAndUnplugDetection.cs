using HidSharp;
using System;

namespace IXRALIN.Tool
{
    /// <summary>
    /// Tells when the scanner (the HID device HID.Instance talks to) is plugged in or pulled out:
    /// HidSharp reports every change of the device list, and an event is raised only when the
    /// scanner's presence changes.
    /// </summary>
    public static class USBPlugAndUnplugDetection
    {
        /// <summary>
        /// The scanner was pulled out. Raised on a HidSharp thread.
        /// </summary>
        public static event Action USBMoveAction;

        /// <summary>
        /// The scanner was plugged in. Raised on a HidSharp thread.
        /// </summary>
        public static event Action USBInsertedAction;

        private static bool present;

        /// <summary>
        /// Starts watching.
        /// </summary>
        public static void USBRegistration()
        {
            present = HID.FindDevice() != null;
            DeviceList.Local.Changed += DeviceListChanged;
        }

        private static void DeviceListChanged(object sender, DeviceListChangedEventArgs e)
        {
            bool now = HID.FindDevice() != null;
            if (now == present)
            {
                return;
            }
            present = now;
            if (now)
            {
                USBInsertedAction?.Invoke();
            }
            else
            {
                USBMoveAction?.Invoke();
            }
        }
    }
}
