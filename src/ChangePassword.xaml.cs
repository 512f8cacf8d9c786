using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using System.Windows;

namespace IXRALIN
{
    /// <summary>
    /// Interaction logic for ChangePassword.xaml
    /// </summary>
    public partial class ChangePassword : Window
    {
        public ChangePassword()
        {
            InitializeComponent();

            // Registers MainWindow with WindowManager under the key "MainWindow", as Login does.
            WindowManager.Register<MainWindow>(nameof(MainWindow));
        }
    }
}
