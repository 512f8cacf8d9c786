using IXRALIN.ViewModel.Common;
using LS01.LS01_SF_V2;
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN.资源
{
    /// <summary>
    /// Shows the settings LS01_SF_V2_SetViewModel.ReadSetAnalyzeOfUSB reads.
    /// </summary>
    public partial class LS01_SF_V2_Set : UserControl
    {
        public LS01_SF_V2_Set()
        {
            InitializeComponent();
            this.MainPanel.DataContext = LS01_SF_V2_SetViewModel.SetModel;
            // The default value raises no callback, so the panels are collapsed once for the
            // default Basics here.
            OnLidarTypeChanged(this, new DependencyPropertyChangedEventArgs(LidarTypeProperty, ProductTypeEnum.Basics, LidarType));
        }

        #region 依赖属性
        // Admin mode: MainWindow turns it on when an administrator logs in; it shows the password,
        // the laser self-diagnosis and the other admin settings.
        public static readonly DependencyProperty IsAdminModeProperty = DependencyProperty.Register(
            "IsAdminMode", typeof(bool), typeof(LS01_SF_V2_Set), new PropertyMetadata(false, OnIsAdminModeChanged));
        public bool IsAdminMode
        {
            get => (bool)GetValue(IsAdminModeProperty);
            set => SetValue(IsAdminModeProperty, value);
        }

        private static void OnIsAdminModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LS01_SF_V2_Set)d).AdminPanel.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }

        // Bound to LidarType; the control shows only for LS01_SF_V2.
        public static readonly DependencyProperty LidarTypeProperty = DependencyProperty.Register(
            "LidarType", typeof(ProductTypeEnum), typeof(LS01_SF_V2_Set), new PropertyMetadata(ProductTypeEnum.Basics, OnLidarTypeChanged));
        public ProductTypeEnum LidarType
        {
            get => (ProductTypeEnum)GetValue(LidarTypeProperty);
            set => SetValue(LidarTypeProperty, value);
        }

        private static void OnLidarTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LS01_SF_V2_Set)d).Visibility = (ProductTypeEnum)e.NewValue == ProductTypeEnum.LS01_SF_V2 ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
