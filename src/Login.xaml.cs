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
            // The caller replaces the view model with its own: the ToClose of each one closes the
            // window, and Login_Loaded of the current one runs on load.
            DataContextChanged += (s, e) => { if (e.NewValue is LoginViewModel vm) vm.PropertyChanged += (o, a) => { if (a.PropertyName == "ToClose") Close(); }; };
            Loaded += (s, e) => ((LoginViewModel)DataContext).Login_Loaded.Execute(null);
            this.DataContext = new LoginViewModel();

            // Registers MainWindow with WindowManager under the key "MainWindow", as
            // ChangePassword does.
            WindowManager.Register<MainWindow>(nameof(MainWindow));
        }

        // A PasswordBox cannot bind its password, so each change is handed to the view model.
        private void TxtA_PasswordChanged(object sender, RoutedEventArgs e) => ((LoginViewModel)DataContext).Password = TxtA.Password;
    }
}
