/*
 * A user control that is shown and animated while IsLoading is true and collapsed while it is
 * false. The IsLoading change callback switches Visibility and starts or stops a storyboard taken
 * from the control's resources under the key "Storyboards". Text, MaxEllipseOpacity and
 * EllipseFill are dependency properties with defaults and no code of their own here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IXRALIN.资源
{
    /// <summary>
    /// WaitingAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingAnimation : UserControl
    {
        /// <summary>
        /// Cached after the first lookup in StartAnimation, and stays null if the resource is
        /// missing or is not a Storyboard.
        /// </summary>
        Storyboard storyboard;

        public WaitingAnimation()
        {
            InitializeComponent();
        }

        #region bool IsLoading

        public bool IsLoading
        {
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The callback runs only on a change, so the control keeps its XAML
        /// visibility until IsLoading is first set to true.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register(
                "IsLoading",
                typeof(bool),
                typeof(WaitingAnimation),
                new PropertyMetadata(false, OnIsLoadingChanged));

        private static void OnIsLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var animation = d as WaitingAnimation;
            if ((bool)e.NewValue)
            {
                animation.Visibility = Visibility.Visible;
                animation.StartAnimation();
            }
            else
            {
                animation.Visibility = Visibility.Collapsed;
                animation.StopAnimation();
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
                typeof(WaitingAnimation),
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
                typeof(WaitingAnimation),
                new PropertyMetadata(0.5));

        #endregion double MaxEllipseOpacity

        #region Brush EllipseFill

        public System.Windows.Media.Brush EllipseFill
        {
            get { return (System.Windows.Media.Brush)GetValue(EllipseFillProperty); }
            set { SetValue(EllipseFillProperty, value); }
        }

        /// <summary>
        /// The default brush is a single instance shared by every control that does not set its
        /// own.
        /// </summary>
        public static readonly DependencyProperty EllipseFillProperty =
            DependencyProperty.Register(
                "EllipseFill",
                typeof(System.Windows.Media.Brush),
                typeof(WaitingAnimation),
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
                // Begin with isControllable set to true is what lets Stop(this) halt this
                // storyboard later; a storyboard begun without it would ignore Stop.
                storyboard?.Begin(this, true);
            }
        }

        private void StopAnimation()
        {
            if (storyboard != null)
            {
                // Does nothing if StartAnimation never found the storyboard.
                storyboard?.Stop(this);
            }
        }
    }
}
