using IXRALIN.ViewModel.Common;
using LS01.LS01_SF_V2;
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN.资源
{
    /// <summary>
    /// LS01_SF_V2_Set.xaml 的交互逻辑：显示 LS01_SF_V2_SetViewModel.ReadSetAnalyzeOfUSB 读到的参数。
    /// </summary>
    public partial class LS01_SF_V2_Set : UserControl
    {
        public LS01_SF_V2_Set()
        {
            InitializeComponent();
            this.MainPanel.DataContext = LS01_SF_V2_SetViewModel.SetModel;
            // 默认值不触发回调，这里先按默认的 Basics 折叠一次
            OnLidarTypeChanged(this, new DependencyPropertyChangedEventArgs(LidarTypeProperty, ProductTypeEnum.Basics, LidarType));
        }

        #region 依赖属性
        // 管理员模式：登录为管理员时由 MainWindow 打开，显示密码和激光自诊断等参数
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

        // 依赖属性绑定LidarType，只有 LS01_SF_V2 时显示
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
