#pragma warning disable 1591

namespace IXRALIN {
    using HandyControl.Controls;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Main = ((IXRALIN.MainWindow)(target));
            
            #line 504 "..\..\MainWindow.xaml"
            this.Main.Loaded += new System.Windows.RoutedEventHandler(this.Main_Loaded);
            
            #line default
            #line hidden
            
            #line 505 "..\..\MainWindow.xaml"
            this.Main.MouseMove += new System.Windows.Input.MouseEventHandler(this.MainMouseMove);
            
            #line default
            #line hidden
            return;
            case 5:
            
            #line 801 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.OpenClick);
            
            #line default
            #line hidden
            return;
            case 6:
            
            #line 807 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.SaveClick);
            
            #line default
            #line hidden
            return;
            case 7:
            
            #line 815 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.RegionalImportClick);
            
            #line default
            #line hidden
            return;
            case 8:
            
            #line 819 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.RegionExportClick);
            
            #line default
            #line hidden
            return;
            case 9:
            this.LoginMenuItem = ((System.Windows.Controls.MenuItem)(target));
            
            #line 823 "..\..\MainWindow.xaml"
            this.LoginMenuItem.Click += new System.Windows.RoutedEventHandler(this.Login);
            
            #line default
            #line hidden
            return;
            case 10:
            this.LoginTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 11:
            
            #line 826 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.PasswordClick);
            
            #line default
            #line hidden
            return;
            case 12:
            
            #line 830 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.Download);
            
            #line default
            #line hidden
            return;
            case 13:
            
            #line 835 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.AdaptiveClick);
            
            #line default
            #line hidden
            return;
            case 14:
            
            #line 839 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.ResetAndRestartClick);
            
            #line default
            #line hidden
            return;
            case 15:
            
            #line 843 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.OpenDebugWindowClick);
            
            #line default
            #line hidden
            return;
            case 16:
            this.FitType = ((System.Windows.Controls.RadioButton)(target));
            return;
            case 17:
            this.Gridcenter = ((System.Windows.Controls.Grid)(target));
            return;
            case 18:
            this.Grid = ((System.Windows.Controls.Grid)(target));
            return;
            case 19:
            this.border = ((System.Windows.Controls.Border)(target));
            
            #line 910 "..\..\MainWindow.xaml"
            this.border.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.Img_MouseLeftButtonUp);
            
            #line default
            #line hidden
            
            #line 916 "..\..\MainWindow.xaml"
            this.border.MouseMove += new System.Windows.Input.MouseEventHandler(this.Img_MouseMove);
            
            #line default
            #line hidden
            
            #line 917 "..\..\MainWindow.xaml"
            this.border.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Img_MouseLeftButtonDown);
            
            #line default
            #line hidden
            return;
            case 20:
            this.canvas = ((System.Windows.Controls.Canvas)(target));
            
            #line 844 "..\..\MainWindow.xaml"
            this.canvas.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.Dede);
            
            #line default
            #line hidden
            
            #line 907 "..\..\MainWindow.xaml"
            this.canvas.MouseMove += new System.Windows.Input.MouseEventHandler(this.Ww);
            
            #line default
            #line hidden
            
            #line 908 "..\..\MainWindow.xaml"
            this.canvas.MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.ClearDraw);
            
            #line default
            #line hidden
            
            #line 909 "..\..\MainWindow.xaml"
            this.canvas.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.Img_MouseWheel);
            
            #line default
            #line hidden
            return;
            case 21:
            this.group = ((System.Windows.Media.TransformGroup)(target));
            return;
            case 22:
            this.mScaleTf = ((System.Windows.Media.ScaleTransform)(target));
            return;
            case 23:
            this.mTranslateTf = ((System.Windows.Media.TranslateTransform)(target));
            return;
            case 24:
            this.rotateTransform = ((System.Windows.Media.RotateTransform)(target));
            return;
            case 25:
            this.BorderBanks = ((System.Windows.Controls.Border)(target));
            return;
            case 26:
            this.ScrollViewer = ((System.Windows.Controls.ScrollViewer)(target));
            
            #line 924 "..\..\MainWindow.xaml"
            this.ScrollViewer.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.ScrollViewer_PreviewMouseWheel);
            
            #line default
            #line hidden
            return;
            case 27:
            
            #line 1042 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 28:
            
            #line 977 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.TheCurrentlyActiveAreaGroupClick);
            
            #line default
            #line hidden
            return;
            case 29:
            
            #line 979 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.TheCurrentlyActiveAreaGroupWriteClick);
            
            #line default
            #line hidden
            return;
            case 30:
            this.R1 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1004 "..\..\MainWindow.xaml"
            this.R1.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 31:
            this.R2 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1005 "..\..\MainWindow.xaml"
            this.R2.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 32:
            this.R3 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1006 "..\..\MainWindow.xaml"
            this.R3.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 33:
            this.R4 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1007 "..\..\MainWindow.xaml"
            this.R4.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 34:
            this.R5 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1008 "..\..\MainWindow.xaml"
            this.R5.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 35:
            this.R6 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1009 "..\..\MainWindow.xaml"
            this.R6.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 36:
            this.R7 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1010 "..\..\MainWindow.xaml"
            this.R7.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 37:
            this.R8 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1011 "..\..\MainWindow.xaml"
            this.R8.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 38:
            this.R9 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1012 "..\..\MainWindow.xaml"
            this.R9.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 39:
            this.R10 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1013 "..\..\MainWindow.xaml"
            this.R10.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 40:
            this.R11 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1014 "..\..\MainWindow.xaml"
            this.R11.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 41:
            this.R12 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1015 "..\..\MainWindow.xaml"
            this.R12.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 42:
            this.R13 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1016 "..\..\MainWindow.xaml"
            this.R13.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 43:
            this.R14 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1017 "..\..\MainWindow.xaml"
            this.R14.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 44:
            this.R15 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1018 "..\..\MainWindow.xaml"
            this.R15.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 45:
            this.R16 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1019 "..\..\MainWindow.xaml"
            this.R16.Click += new System.Windows.RoutedEventHandler(this.RadioButton_Click);
            
            #line default
            #line hidden
            return;
            case 46:
            this.buttond = ((System.Windows.Controls.Button)(target));
            
            #line 893 "..\..\MainWindow.xaml"
            this.buttond.Click += new System.Windows.RoutedEventHandler(this.Buttond);
            
            #line default
            #line hidden
            return;
            case 47:
            this.buttonu = ((System.Windows.Controls.Button)(target));
            
            #line 900 "..\..\MainWindow.xaml"
            this.buttonu.Click += new System.Windows.RoutedEventHandler(this.Buttonu);
            
            #line default
            #line hidden
            return;
            case 48:
            this.StackPanel = ((System.Windows.Controls.Grid)(target));
            return;
            case 49:
            this.button1 = ((System.Windows.Controls.Button)(target));
            
            #line 936 "..\..\MainWindow.xaml"
            this.button1.Click += new System.Windows.RoutedEventHandler(this.Button_Click);
            
            #line default
            #line hidden
            return;
            case 50:
            
            #line 1378 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click_3);
            
            #line default
            #line hidden
            return;
            case 51:
            this.MonitoringAreaErrorStatusPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 52:
            this.Output1 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 53:
            this.path1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 54:
            this.Output1Text = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 55:
            this.Output2 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 56:
            this.path3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 57:
            this.Output2Text = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 58:
            this.Output3 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 59:
            this.path5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 60:
            this.Output3Text = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 61:
            this.Output4 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 62:
            this.path7 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 63:
            
            #line 1089 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ToWithdraw);
            
            #line default
            #line hidden
            return;
            case 64:
            this.TextBlock1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 65:
            
            #line 1200 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Cancellation_click);
            
            #line default
            #line hidden
            return;
            case 66:
            this.TextBlock2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 67:
            
            #line 1169 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.Circle_Click);
            
            #line default
            #line hidden
            return;
            case 68:
            
            #line 1195 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.Rectangular_Click);
            
            #line default
            #line hidden
            return;
            case 69:
            
            #line 1199 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.CancelCircle_Click);
            
            #line default
            #line hidden
            return;
            case 70:
            
            #line 1218 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Fork_Click);
            
            #line default
            #line hidden
            return;
            case 71:
            
            #line 1201 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.CancelRectangle);
            
            #line default
            #line hidden
            return;
            case 72:
            
            #line 1202 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.CancelLine_click);
            
            #line default
            #line hidden
            return;
            case 73:
            this.RadioButton4 = ((System.Windows.Controls.RadioButton)(target));
            
            #line 1168 "..\..\MainWindow.xaml"
            this.RadioButton4.Click += new System.Windows.RoutedEventHandler(this.Mobile_click);
            
            #line default
            #line hidden
            return;
            case 74:
            
            #line 1196 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.Line_click);
            
            #line default
            #line hidden
            return;
            case 75:
            
            #line 1211 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.AddPolygon_Click);
            
            #line default
            #line hidden
            return;
            case 76:
            
            #line 1213 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.DeletePolygon_Click);
            
            #line default
            #line hidden
            return;
            case 77:
            
            #line 1215 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.AddCurve_Click);
            
            #line default
            #line hidden
            return;
            case 78:
            
            #line 1216 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.DeleteCurve_Click);
            
            #line default
            #line hidden
            return;
            case 79:
            
            #line 1217 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.AddSector_Click);
            
            #line default
            #line hidden
            return;
            case 80:
            
            #line 1226 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.DeleteSector_Click);
            
            #line default
            #line hidden
            return;
            case 81:
            
            #line 1229 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.Ruler);
            
            #line default
            #line hidden
            return;
            case 82:
            
            #line 1237 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox1_Click);
            
            #line default
            #line hidden
            return;
            case 83:
            
            #line 1243 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox2_Click);
            
            #line default
            #line hidden
            return;
            case 84:
            
            #line 1249 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox3_Click);
            
            #line default
            #line hidden
            return;
            case 85:
            
            #line 1255 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton1_Click);
            
            #line default
            #line hidden
            return;
            case 86:
            
            #line 1256 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton2_Click);
            
            #line default
            #line hidden
            return;
            case 87:
            
            #line 1260 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton3_Click);
            
            #line default
            #line hidden
            return;
            case 88:
            
            #line 1240 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox1_Click);
            
            #line default
            #line hidden
            return;
            case 89:
            
            #line 1246 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox2_Click);
            
            #line default
            #line hidden
            return;
            case 90:
            
            #line 1268 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton1_Click);
            
            #line default
            #line hidden
            return;
            case 91:
            
            #line 1269 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton2_Click);
            
            #line default
            #line hidden
            return;
            case 92:
            
            #line 1275 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox1_Click);
            
            #line default
            #line hidden
            return;
            case 93:
            
            #line 1281 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox2_Click);
            
            #line default
            #line hidden
            return;
            case 94:
            
            #line 1287 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.CheckBox)(target)).Click += new System.Windows.RoutedEventHandler(this.CheckBox4_Click);
            
            #line default
            #line hidden
            return;
            case 95:
            
            #line 1293 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton1_Click);
            
            #line default
            #line hidden
            return;
            case 96:
            
            #line 1294 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton2_Click);
            
            #line default
            #line hidden
            return;
            case 97:
            
            #line 1298 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.RadioButton)(target)).Click += new System.Windows.RoutedEventHandler(this.RadioButton4_Click);
            
            #line default
            #line hidden
            return;
            case 98:
            this.ComboBox = ((System.Windows.Controls.ComboBox)(target));
            
            #line 1317 "..\..\MainWindow.xaml"
            this.ComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 99:
            this.Nolimit = ((System.Windows.Controls.ComboBoxItem)(target));
            return;
            case 100:
            this.Text = ((System.Windows.Controls.TextBox)(target));
            return;
            case 101:
            
            #line 1376 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.NumericalPlotting);
            
            #line default
            #line hidden
            return;
            case 102:
            
            #line 1377 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.AutomaticPlottingClick);
            
            #line default
            #line hidden
            return;
            case 103:
            this.TextBox2 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1360 "..\..\MainWindow.xaml"
            this.TextBox2.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 104:
            this.TextBox4 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1365 "..\..\MainWindow.xaml"
            this.TextBox4.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 105:
            this.TextBox1 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1370 "..\..\MainWindow.xaml"
            this.TextBox1.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 106:
            this.TextBox3 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1372 "..\..\MainWindow.xaml"
            this.TextBox3.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 107:
            this.TextBox5 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1374 "..\..\MainWindow.xaml"
            this.TextBox5.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 108:
            this.TextBox6 = ((System.Windows.Controls.TextBox)(target));
            
            #line 1366 "..\..\MainWindow.xaml"
            this.TextBox6.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 109:
            
            #line 1393 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button2_Click);
            
            #line default
            #line hidden
            return;
            case 110:
            this.ButtonBank = ((System.Windows.Controls.Button)(target));
            
            #line 1395 "..\..\MainWindow.xaml"
            this.ButtonBank.Click += new System.Windows.RoutedEventHandler(this.Button3_Click);
            
            #line default
            #line hidden
            return;
            case 111:
            
            #line 1349 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button4_Click);
            
            #line default
            #line hidden
            return;
            case 112:
            
            #line 1394 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button2_Click);
            
            #line default
            #line hidden
            return;
            case 113:
            
            #line 1396 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button3_Click);
            
            #line default
            #line hidden
            return;
            case 114:
            this.WriteBackGroundButton = ((System.Windows.Controls.Button)(target));
            
            #line 1380 "..\..\MainWindow.xaml"
            this.WriteBackGroundButton.Click += new System.Windows.RoutedEventHandler(this.WriteBackground_Click);
            
            #line default
            #line hidden
            return;
            case 115:
            this.ReadBackGroundButton = ((System.Windows.Controls.Button)(target));
            
            #line 1381 "..\..\MainWindow.xaml"
            this.ReadBackGroundButton.Click += new System.Windows.RoutedEventHandler(this.ReadBackground_Click);
            
            #line default
            #line hidden
            return;
            case 116:
            this.TestAngle = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 117:
            this.DangerousData = ((System.Windows.Controls.ListView)(target));
            return;
            case 118:
            this.ObjectsIntheAreaZone2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 119:
            this.WarningData1 = ((System.Windows.Controls.ListView)(target));
            return;
            case 120:
            this.ObjectsIntheArea3 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 121:
            this.WarningData2 = ((System.Windows.Controls.ListView)(target));
            return;
            case 122:
            this.SideFrame = ((System.Windows.Controls.Grid)(target));
            return;
            case 123:
            this.SideFrameScale = ((System.Windows.Media.ScaleTransform)(target));
            return;
            case 124:
            this.Output1Check = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 125:
            this.Output2Check = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 126:
            this.Output3Check = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 127:
            this.Output4Check = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 128:
            this.LogListBox = ((System.Windows.Controls.ListBox)(target));
            return;
            case 129:
            
            #line 1828 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Clear_Click);
            
            #line default
            #line hidden
            return;
            case 130:
            this.ErrorText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 131:
            this.buttonp = ((System.Windows.Controls.Button)(target));
            
            #line 2313 "..\..\MainWindow.xaml"
            this.buttonp.Click += new System.Windows.RoutedEventHandler(this.Buttonp);
            
            #line default
            #line hidden
            return;
            case 132:
            this.BtnExpandTranslate = ((System.Windows.Media.TranslateTransform)(target));
            return;
            case 133:
            this.buttone = ((System.Windows.Controls.Button)(target));
            
            #line 2305 "..\..\MainWindow.xaml"
            this.buttone.Click += new System.Windows.RoutedEventHandler(this.Buttone);
            
            #line default
            #line hidden
            return;
            case 134:
            this.BtnCollapseTranslate = ((System.Windows.Media.TranslateTransform)(target));
            return;
            case 135:
            this.DebugButtonLeft = ((System.Windows.Controls.Button)(target));
            
            #line 2354 "..\..\MainWindow.xaml"
            this.DebugButtonLeft.Click += new System.Windows.RoutedEventHandler(this.DebugButtonLeftClick);
            
            #line default
            #line hidden
            return;
            case 136:
            this.DebugButtonRight = ((System.Windows.Controls.Button)(target));
            
            #line 2365 "..\..\MainWindow.xaml"
            this.DebugButtonRight.Click += new System.Windows.RoutedEventHandler(this.DebugButtonRightClick);
            
            #line default
            #line hidden
            return;
            case 137:
            this.DebugFrame = ((System.Windows.Controls.Grid)(target));
            return;
            case 138:
            this.LogInitialAngle = ((System.Windows.Controls.TextBox)(target));
            return;
            case 139:
            this.LogTerminationAngle = ((System.Windows.Controls.TextBox)(target));
            return;
            case 140:
            
            #line 2391 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.SetLogAngleClick);
            
            #line default
            #line hidden
            return;
            case 141:
            this.RealTimeButtonLeft = ((System.Windows.Controls.Button)(target));
            
            #line 2417 "..\..\MainWindow.xaml"
            this.RealTimeButtonLeft.Click += new System.Windows.RoutedEventHandler(this.RealTimeButtonLeftClick);
            
            #line default
            #line hidden
            return;
            case 142:
            this.RealTimeButtonRight = ((System.Windows.Controls.Button)(target));
            
            #line 2425 "..\..\MainWindow.xaml"
            this.RealTimeButtonRight.Click += new System.Windows.RoutedEventHandler(this.RealTimeButtonRightClick);
            
            #line default
            #line hidden
            return;
            case 143:
            this.RealTimeGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 144:
            this.RealTimeHazardousArea = ((System.Windows.Controls.Grid)(target));
            return;
            case 145:
            this.M2ODD = ((System.Windows.Controls.Grid)(target));
            return;
            case 146:
            this.M3ODD = ((System.Windows.Controls.Grid)(target));
            return;
            case 147:
            this.RealTimeWaringRegin = ((System.Windows.Controls.Grid)(target));
            return;
            case 148:
            this.M2EVEN = ((System.Windows.Controls.Grid)(target));
            return;
            case 149:
            this.M3EVEN = ((System.Windows.Controls.Grid)(target));
            return;
            case 150:
            this.RealTimeWaringRegin2 = ((System.Windows.Controls.Grid)(target));
            return;
            case 151:
            this.Region1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 152:
            this.Region2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 153:
            this.Region3 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 154:
            
            #line 2471 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.CancelAutoClick);
            
            #line default
            #line hidden
            return;
            case 155:
            
            #line 2477 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.StopAutoClick);
            
            #line default
            #line hidden
            return;
            case 156:
            
            #line 2560 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TabItem)(target)).MouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.TabItem_MouseRightButtonDown);
            
            #line default
            #line hidden
            return;
            case 157:
            this.LS01_SF_V2 = ((IXRALIN.资源.LS01_SF_V2_Set)(target));
            return;
            case 158:
            this.ProductPN = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 159:
            this.ResponseTime = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2589 "..\..\MainWindow.xaml"
            this.ResponseTime.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ResponseTime_SelectionChanged_1);
            
            #line default
            #line hidden
            return;
            case 160:
            this.RecoveryTime = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2600 "..\..\MainWindow.xaml"
            this.RecoveryTime.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.RecoveryTime_SelectionChanged_1);
            
            #line default
            #line hidden
            return;
            case 161:
            this.CascadeInput = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 162:
            this.APPTYPE = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 163:
            this.AppType = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2631 "..\..\MainWindow.xaml"
            this.AppType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.ComboBox_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 164:
            this.ApplicationAlgorithmType = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 165:
            this.OSSDComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 166:
            this.HighTempertureIndictorParameter = ((IXRALIN.资源.NumericUpDown)(target));
            return;
            case 167:
            this.HighTempertureAlarmParameter = ((IXRALIN.资源.NumericUpDown)(target));
            return;
            case 168:
            this.LowTempertureIndictorParameter = ((IXRALIN.资源.NumericUpDown)(target));
            return;
            case 169:
            this.LowTempertureAlarmParameter = ((IXRALIN.资源.NumericUpDown)(target));
            return;
            case 170:
            this.RangingSelfDiagnosis = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 171:
            
            #line 2743 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 172:
            
            #line 2748 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 173:
            
            #line 2753 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 174:
            this.RadarModeName = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 175:
            this.ObjectCount = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 176:
            
            #line 2767 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 177:
            this.Clicks1 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 178:
            
            #line 2778 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 179:
            this.Clicks2 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 180:
            
            #line 2789 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 181:
            this.Clicks3 = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 182:
            
            #line 2800 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 183:
            this.InitialAngle = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 184:
            
            #line 2811 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber2);
            
            #line default
            #line hidden
            return;
            case 185:
            this.TerminationAngle = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 186:
            
            #line 2819 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber2);
            
            #line default
            #line hidden
            return;
            case 187:
            this.Resolution = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 188:
            this.WriteAllData = ((System.Windows.Controls.Button)(target));
            
            #line 2862 "..\..\MainWindow.xaml"
            this.WriteAllData.Click += new System.Windows.RoutedEventHandler(this.WriteSet);
            
            #line default
            #line hidden
            return;
            case 189:
            this.ReadAllData = ((System.Windows.Controls.Button)(target));
            
            #line 2867 "..\..\MainWindow.xaml"
            this.ReadAllData.Click += new System.Windows.RoutedEventHandler(this.ReadSet);
            
            #line default
            #line hidden
            return;
            case 190:
            this.Type = ((System.Windows.Controls.ComboBox)(target));
            
            #line 2913 "..\..\MainWindow.xaml"
            this.Type.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Communication);
            
            #line default
            #line hidden
            
            #line 2914 "..\..\MainWindow.xaml"
            this.Type.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.Type_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 191:
            this.RS485Communication = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 192:
            this.PortNumber = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 193:
            this.BaudRate = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 194:
            this.ButtonOpenAndClose = ((System.Windows.Controls.Button)(target));
            
            #line 2938 "..\..\MainWindow.xaml"
            this.ButtonOpenAndClose.Click += new System.Windows.RoutedEventHandler(this.OpenAndClose);
            
            #line default
            #line hidden
            return;
            case 195:
            this.USBCommunication = ((System.Windows.Controls.WrapPanel)(target));
            return;
            case 196:
            this.USB = ((System.Windows.Controls.Button)(target));
            
            #line 2950 "..\..\MainWindow.xaml"
            this.USB.Click += new System.Windows.RoutedEventHandler(this.USBClick);
            
            #line default
            #line hidden
            return;
            case 197:
            this.TCPCommunication = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 198:
            this.TCPPort = ((System.Windows.Controls.TextBox)(target));
            return;
            case 199:
            this.ResultList = ((System.Windows.Controls.ListView)(target));
            return;
            case 200:
            this.Connect = ((System.Windows.Controls.Button)(target));
            
            #line 2970 "..\..\MainWindow.xaml"
            this.Connect.Click += new System.Windows.RoutedEventHandler(this.TCPConnect);
            
            #line default
            #line hidden
            return;
            case 201:
            this.BaudRateCombox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 202:
            
            #line 3090 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ReadBaudRateClick);
            
            #line default
            #line hidden
            return;
            case 203:
            
            #line 3103 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.WriteBaudRateClick);
            
            #line default
            #line hidden
            return;
            case 204:
            
            #line 3176 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 205:
            this.Angle = ((System.Windows.Controls.TextBox)(target));
            return;
            case 206:
            
            #line 3197 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.ADDEvaluationClick);
            
            #line default
            #line hidden
            return;
            case 207:
            this.Actualinterval = ((System.Windows.Controls.TextBox)(target));
            return;
            case 208:
            this.Fitintercal = ((System.Windows.Controls.TextBox)(target));
            return;
            case 209:
            this.numberTurns = ((System.Windows.Controls.TextBox)(target));
            return;
            case 210:
            this.Evaluation = ((System.Windows.Controls.Button)(target));
            
            #line 3213 "..\..\MainWindow.xaml"
            this.Evaluation.Click += new System.Windows.RoutedEventHandler(this.AssessmentClick);
            
            #line default
            #line hidden
            return;
            case 214:
            this.ReadID = ((System.Windows.Controls.Button)(target));
            return;
            case 215:
            this.WriteID = ((System.Windows.Controls.Button)(target));
            return;
            case 216:
            this.ReadMotor = ((System.Windows.Controls.Button)(target));
            return;
            case 217:
            this.WriteMotor = ((System.Windows.Controls.Button)(target));
            return;
            case 218:
            this.ReadFitting = ((System.Windows.Controls.Button)(target));
            return;
            case 219:
            this.WriteFitting = ((System.Windows.Controls.Button)(target));
            return;
            case 220:
            this.ReadAll = ((System.Windows.Controls.Button)(target));
            return;
            case 221:
            this.WriteAll = ((System.Windows.Controls.Button)(target));
            return;
            case 222:
            this.Compute = ((System.Windows.Controls.Button)(target));
            return;
            case 223:
            this.OpenAPD = ((System.Windows.Controls.Button)(target));
            return;
            case 224:
            this.ReadAPD = ((System.Windows.Controls.Button)(target));
            return;
            case 225:
            this.WriteAPD = ((System.Windows.Controls.Button)(target));
            return;
            case 226:
            this.OpenLDD = ((System.Windows.Controls.Button)(target));
            return;
            case 227:
            this.ReadLDD = ((System.Windows.Controls.Button)(target));
            return;
            case 228:
            this.WriteLDD = ((System.Windows.Controls.Button)(target));
            return;
            case 229:
            
            #line 3296 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 230:
            
            #line 3305 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 231:
            
            #line 3314 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 232:
            
            #line 3323 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 233:
            
            #line 3333 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 234:
            
            #line 3340 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 235:
            
            #line 3349 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 236:
            
            #line 3358 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 237:
            
            #line 3362 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 238:
            
            #line 3366 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 239:
            
            #line 3375 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 240:
            
            #line 3382 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 241:
            
            #line 3390 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 242:
            
            #line 3394 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber1);
            
            #line default
            #line hidden
            return;
            case 243:
            this.ReadAGC = ((System.Windows.Controls.Button)(target));
            return;
            case 244:
            this.WriteAGC = ((System.Windows.Controls.Button)(target));
            return;
            case 245:
            this.TestMode = ((System.Windows.Controls.ComboBox)(target));
            
            #line 3414 "..\..\MainWindow.xaml"
            this.TestMode.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.TestMode_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 246:
            this.TestReadData = ((System.Windows.Controls.Button)(target));
            
            #line 3423 "..\..\MainWindow.xaml"
            this.TestReadData.Click += new System.Windows.RoutedEventHandler(this.ReadingClick);
            
            #line default
            #line hidden
            return;
            case 247:
            this.Frequency = ((System.Windows.Controls.TextBox)(target));
            return;
            case 248:
            this.APD_V_Adjust_Mode = ((System.Windows.Controls.ComboBox)(target));
            
            #line 3444 "..\..\MainWindow.xaml"
            this.APD_V_Adjust_Mode.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.APD_V_Adjust_Mode_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 249:
            this.APD_V_FixValue = ((System.Windows.Controls.TextBox)(target));
            return;
            case 250:
            this.LDD_V_Adjust_Modes = ((System.Windows.Controls.ComboBox)(target));
            
            #line 3452 "..\..\MainWindow.xaml"
            this.LDD_V_Adjust_Modes.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.LDD_V_Adjust_Modes_SelectionChanged);
            
            #line default
            #line hidden
            return;
            case 251:
            this.LDD_V_FixValue = ((System.Windows.Controls.TextBox)(target));
            return;
            case 252:
            this.ResultStatisticText = ((System.Windows.Controls.TextBox)(target));
            return;
            case 253:
            this.MotorAnalysisResults = ((System.Windows.Controls.TextBox)(target));
            return;
            case 254:
            
            #line 3493 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 255:
            
            #line 3500 "..\..\MainWindow.xaml"
            ((System.Windows.Controls.TextBox)(target)).PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.Rlimitnumber);
            
            #line default
            #line hidden
            return;
            case 256:
            this.Temperature = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 257:
            this.APDTemperature = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 258:
            this.LDDTemperature = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 259:
            this.APDTemperatureInCaseOfFailure = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 260:
            this.LDDTemperatureInCaseOfFailure = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 261:
            this.M3APDTemperature = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 262:
            this.M3LDDTemperature = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 263:
            this.M3APDTemperatureInCaseOfFailure = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 264:
            this.M3LDDTemperatureInCaseOfFailure = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 265:
            this.Animation = ((System.Windows.Controls.Grid)(target));
            return;
            case 266:
            this.connectionstate = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 267:
            this.CoordinateX = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 268:
            this.CoordinateY = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 269:
            this.showAngle = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 270:
            this.showR = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 271:
            this.multiple = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 272:
            this.LoadingControl = ((IXRALIN.资源.LoadAnimation)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
