/*
 * Lets the user choose a product type and passes that choice to a new MainWindow, which replaces
 * this window.
 */
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Windows;
using IXRALIN.ViewModel.Common;

namespace IXRALIN
{
    public partial class TypeSelection : Window
    {
        public TypeSelection()
        {
            InitializeComponent();
        }

        private void Security_Click(object sender, RoutedEventArgs e)
        {
            // This handler and VehicleDispatch_Click both pass ProductTypeEnum.Basics, and only
            // AGV_Click passes a different type.
            MainWindow mainWindow = new MainWindow(ProductTypeEnum.Basics);
            this.Close();
            mainWindow.Show();
        }

        private void AGV_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(ProductTypeEnum.AGV);
            this.Close();
            mainWindow.Show();
        }

        private void VehicleDispatch_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = new MainWindow(ProductTypeEnum.Basics);
            this.Close();
            mainWindow.Show();
        }
    }
}
