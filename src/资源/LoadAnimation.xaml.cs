/*
 * Only loads its XAML in the constructor; it adds no properties, events or logic.
 */
using System.Windows.Controls;

namespace IXRALIN.资源
{
    /// <summary>
    /// LoadAnimation.xaml 的交互逻辑：覆盖整个窗口的加载遮罩，由宿主控制 Visibility。
    /// </summary>
    public partial class LoadAnimation : UserControl
    {
        public LoadAnimation()
        {
            InitializeComponent();
        }
    }
}
