using System.Windows.Media;

namespace IXRALIN.资源
{
    /// <summary>
    /// 颜色：zone colours (RED, YELLOW, CYAN for zones 1–3, PURPLE for the background zone) and the
    /// status lamps (LightGreen on, LightGray off, RED fault). The Brushes brushes are frozen, so
    /// the timer threads can hand them to the view.
    /// </summary>
    public static class LS01Color
    {
        public static SolidColorBrush RED { get; } = Brushes.Red;
        public static SolidColorBrush YELLOW { get; } = Brushes.Yellow;
        public static SolidColorBrush CYAN { get; } = Brushes.Cyan;
        public static SolidColorBrush PURPLE { get; } = Brushes.Purple;
        public static SolidColorBrush LightGreen { get; } = Brushes.LightGreen;
        public static SolidColorBrush LightGray { get; } = Brushes.LightGray;
    }
}
