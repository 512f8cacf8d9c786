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
            // The window closes when the view model the caller sets raises ChangePasswordToClose.
            DataContextChanged += (s, e) => { if (e.NewValue is ChangePasswordViewModel vm) vm.PropertyChanged += (o, a) => { if (a.PropertyName == "ChangePasswordToClose") Close(); }; };

            // Registers MainWindow with WindowManager under the key "MainWindow", as Login does.
            WindowManager.Register<MainWindow>(nameof(MainWindow));
        }

        // A PasswordBox cannot bind its password, so a change in any box hands all three to the
        // view model.
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var vm = (ChangePasswordViewModel)DataContext;
            vm.OriginalPassword = PasswordBoxOld.Password;
            vm.NewPassword = PasswordBoxNew.Password;
            vm.ConfirmPassword = PasswordBoxAgain.Password;
        }
    }
}
