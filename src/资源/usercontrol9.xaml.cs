/*
 * Code-behind for UserControl9; its constructor only loads the control's XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN.资源
{
    /// <summary>
    /// UserControl9.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl9 : UserControl
    {
        public UserControl9()
        {
            InitializeComponent();
        }
    }
}
