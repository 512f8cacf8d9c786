using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXRALIN.资源
{
    /// <summary>
    /// WaiitingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class WaiitingAnimation : UserControl
    {
        Storyboard storyboard;

        public WaiitingAnimation()
        {
            InitializeComponent();
        }

        #region bool IsLoading

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register(
                "IsLoading",
                typeof(bool),
                typeof(WaiitingAnimation),
                new PropertyMetadata(false, OnIsLoadingChanged));

        private static void OnIsLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as WaiitingAnimation;
            if ((bool)e.NewValue)
            {
                sender.Visibility = Visibility.Visible;
                sender.StartAnimation();
            }
            else
            {
                sender.Visibility = Visibility.Collapsed;
                sender.StopAnimation();
            }
        }

        #endregion bool IsLoading

        #region string Text

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(WaiitingAnimation),
                new PropertyMetadata("适应中"));

        #endregion string Text

        #region double MaxEllipseOpacity

        public double MaxEllipseOpacity
        {
            get { return (double)GetValue(MaxEllipseOpacityProperty); }
            set { SetValue(MaxEllipseOpacityProperty, value); }
        }

        public static readonly DependencyProperty MaxEllipseOpacityProperty =
            DependencyProperty.Register(
                "MaxEllipseOpacity",
                typeof(double),
                typeof(WaiitingAnimation),
                new PropertyMetadata(0.5));

        #endregion double MaxEllipseOpacity

        #region Brush EllipseFill

        public System.Windows.Media.Brush EllipseFill
        {
            get { return (System.Windows.Media.Brush)GetValue(EllipseColorProperty); }
            set { SetValue(EllipseColorProperty, value); }
        }

        public static readonly DependencyProperty EllipseColorProperty =
            DependencyProperty.Register(
                "EllipseFill",
                typeof(System.Windows.Media.Brush),
                typeof(WaiitingAnimation),
                new PropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 124, 170, 255))));

        #endregion Brush EllipseFill

        private void StartAnimation()
        {
            if (storyboard == null)
            {
                storyboard = this.Resources["Storyboards"] as Storyboard;
            }
            if (storyboard != null)
            {
                storyboard?.Begin(this, true);
            }
        }

        private void StopAnimation()
        {
            if (storyboard != null)
            {
                storyboard?.Stop(this);
            }
        }
    }
}
