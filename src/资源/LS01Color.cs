using System.Windows.Media;

namespace IXRALIN.资源
{
    /// <summary>
    /// 颜色：zone colours (RED, YELLOW, CYAN for zones 1–3, PURPLE for the background zone) and the
    /// status lamps (LightGreen on, LightGray off, RED fault). The brushes are frozen, so the timer
    /// threads can hand them to the view.
    /// </summary>
    public static class LS01Color
    {
        public static SolidColorBrush RED { get; } = Frozen(Colors.Red);
        public static SolidColorBrush YELLOW { get; } = Frozen(Colors.Yellow);
        public static SolidColorBrush CYAN { get; } = Frozen(Colors.Cyan);
        public static SolidColorBrush PURPLE { get; } = Frozen(Colors.Purple);
        public static SolidColorBrush LightGreen { get; } = Frozen(Colors.LightGreen);
        public static SolidColorBrush LightGray { get; } = Frozen(Colors.LightGray);

        private static SolidColorBrush Frozen(Color color)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
