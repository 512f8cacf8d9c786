/*
 * Code-behind for UserControl8; its constructor only loads the control's XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN.资源
{
    /// <summary>
    /// UserControl8.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl8 : UserControl
    {
        public UserControl8()
        {
            InitializeComponent();
        }
    }
}
