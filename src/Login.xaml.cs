using IXRALIN.ViewModel;
using IXRALIN.ViewModel.Common;
using System.Windows;

namespace IXRALIN
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
            this.DataContext = new LoginViewModel();

            // Registers MainWindow with WindowManager under the key "MainWindow", as
            // ChangePassword does.
            WindowManager.Register<MainWindow>(nameof(MainWindow));
        }
    }
}
