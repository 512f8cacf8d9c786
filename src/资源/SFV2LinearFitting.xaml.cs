/*
 * A user control that is shown only for the IXRALIN_SF_V2 product type and forwards USB device
 * changes to its own view model. The view model is created with the control and set as MainGrid's
 * DataContext. On first load, the control hooks the host window's message procedure and registers
 * for device notifications, so arrival and removal messages reach the view model's M01USBInserted.
 */
using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;


namespace IXRALIN.资源
{
    /// <summary>
    /// SFV2LinearFitting.xaml 的交互逻辑
    /// </summary>
    public partial class SFV2LinearFitting : UserControl
    {
        public SFV2LinearFittingViewModel SFV2LinearFittingViewModel = new SFV2LinearFittingViewModel();



        #region 依赖属性
        // 依赖属性绑定LidarType
        public static readonly DependencyProperty LidarTypeProperty = DependencyProperty.Register(
       "LidarType", typeof(ProductTypeEnum), typeof(SFV2LinearFitting), new PropertyMetadata(ProductTypeEnum.Basics, OnLidarTypeChanged));
        public ProductTypeEnum LidarType
        {
            get => (ProductTypeEnum)GetValue(LidarTypeProperty);
            set => SetValue(LidarTypeProperty, value);
        }

        // 监听属性变化更新控件可见性
        private static void OnLidarTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           // The callback is registered only for this type, so the cast holds.
           var control  = (SFV2LinearFitting)d;
            // The control is visible only for IXRALIN_SF_V2. Every other type collapses it.
            if ((ProductTypeEnum)e.NewValue == ProductTypeEnum.IXRALIN_SF_V2)
                control.SFV2LinearFittingName.Visibility = Visibility.Visible;
            else
                control.SFV2LinearFittingName.Visibility = Visibility.Collapsed;
        }
        
        #endregion

        /// <summary>
        /// Both arrival and removal call the same view model method. Leaving handled false lets the
        /// window and any other hooks still process every message.
        /// </summary>
        private IntPtr HwndHandler(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg == UsbNotification.WmDevicechange)
            {
                switch ((int)wparam)
                {
                    case UsbNotification.DbtDeviceremovecomplete:
                        SFV2LinearFittingViewModel.M01USBInserted();
                        break;
                    case UsbNotification.DbtDevicearrival:
                        SFV2LinearFittingViewModel.M01USBInserted();
                        break;
                }
            }

            handled = false;
            return IntPtr.Zero;
        }

        public SFV2LinearFitting()
        {
            InitializeComponent();
            this.MainGrid.DataContext = SFV2LinearFittingViewModel;
            // The property callback fires only when the value changes, so with the default Basics
            // it would never run; calling it here sets the initial visibility.
            OnLidarTypeChanged(this, new DependencyPropertyChangedEventArgs(LidarTypeProperty, ProductTypeEnum.Basics, LidarType));
        }

        private bool usbHooked;

        /// <summary>
        /// This needs the host window's handle. Without an HwndSource, no USB notifications are
        /// received. The hook is added only on the first load, so reloading adds no second one.
        /// </summary>
        private void SFV2LinearFittingName_Loaded(object sender, RoutedEventArgs e)
        {
            //监听USB插入
            if (!usbHooked && PresentationSource.FromVisual(Window.GetWindow(this)) is HwndSource source)
            {
                // The flag is never cleared, so unloading and reloading keeps the first hook in
                // place.
                usbHooked = true;
                source.AddHook(new HwndSourceHook(HwndHandler));
                UsbNotification.RegisterUsbDeviceNotification(source.Handle);
            }
        }
    }
}
