/*
 * A user control that binds its XAML to its own UserName and IsRed properties by making itself its
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN.资源
{
    /// <summary>
    /// UserControl7.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl7 : UserControl
    {
        public string UserName { get; set; }
        public int IsRed { get; set; }

        public UserControl7()
        {
            InitializeComponent();
            this.DataContext = this;
        }
    }
}
