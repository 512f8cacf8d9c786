/*
 * Event handlers for the main window. The active area group is written to the device through
 * ICommunication, with the register address and byte value chosen by lidar type. The
 * connection-type selector shows exactly one of the USB, RS485 or TCP panels. The third region's
 * radio button, checkbox and RegionPath[2] are kept in step with each other. Deleting a sector
 * clears the drawing state, and motor analysis output is scrolled on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using IXRALIN.Model;
using IXRALIN.ViewModel;

namespace IXRALIN
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// 写入当前激活的区域分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TheCurrentlyActiveAreaGroupWriteClick(object sender, RoutedEventArgs e)
        {
            // LS01_SF_V2 writes the group plus one to 40005; other types write the raw group to
            // 15640, so group 1 is sent as 2 on LS01_SF_V2 but as 1 elsewhere.
            if (IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.LS01_SF_V2)
            {
                // Only groups 0 and 1 are written; any other value returns silently, with no
                // message shown.
                if (this.MainVM.TheCurrentlyActiveAreaGroup != 0 && this.MainVM.TheCurrentlyActiveAreaGroup != 1)
                    return;
                // The first byte is always zero and the second carries the group value.
                byte[] data = new byte[2]
                {
          (byte) 0,
          (byte) (this.MainVM.TheCurrentlyActiveAreaGroup + 1)
                };
                // The length is given as data.Length / 2, so the two bytes count as one unit of 2
                // bytes.
                if (this.ICommunication.Write((ushort)40005, (uint)(ushort)(data.Length / 2), data))
                    IXRALIN.资源.MessageBox.Success(
                        this.FindResource("WriteSuccseefully"));
                else
                    IXRALIN.资源.MessageBox.Warning(this.FindResource("WriteFailure"));
            }
            else
            {
                if (this.MainVM.TheCurrentlyActiveAreaGroup != 0 && this.MainVM.TheCurrentlyActiveAreaGroup != 1)
                    return;
                byte[] data = new byte[2]
                {
          (byte) 0,
          (byte) this.MainVM.TheCurrentlyActiveAreaGroup
                };
                // This uses the same one-unit length as the LS01_SF_V2 branch, but the value is
                // not offset.
                if (this.ICommunication.Write((ushort)15640, (uint)(ushort)(data.Length / 2), data))
                    IXRALIN.资源.MessageBox.Success(
                        this.FindResource("WriteSuccseefully"));
                else
                    IXRALIN.资源.MessageBox.Warning(this.FindResource("WriteFailure"));
            }
        }

        /// <summary>
        /// 选择不同的连接方式，将不同的通讯界面显示出来
        /// </summary>
        private void Type_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Returns while USBCommunication is still null, so the panels are never touched before
            // they exist.
            if (USBCommunication == null)
                return;
            uint selectedIndex = (uint)this.Type.SelectedIndex;
            // With no selection, SelectedIndex is -1, which becomes 4294967295 as uint and -1
            // again as int, so it passes this check and ends in default.
            if ((int)selectedIndex > 2)
                return;
            switch ((int)selectedIndex)
            {
                case 0:
                    this.USBCommunication.Visibility = Visibility.Visible;
                    this.RS485Communication.Visibility = Visibility.Collapsed;
                    this.TCPCommunication.Visibility = Visibility.Collapsed;
                    return;
                case 1:
                    this.USBCommunication.Visibility = Visibility.Collapsed;
                    this.RS485Communication.Visibility = Visibility.Visible;
                    this.TCPCommunication.Visibility = Visibility.Collapsed;
                    return;
                case 2:
                    this.USBCommunication.Visibility = Visibility.Collapsed;
                    this.RS485Communication.Visibility = Visibility.Collapsed;
                    this.TCPCommunication.Visibility = Visibility.Visible;
                    return;
                default:
                    return;
            }
        }

        private void RadioButton3_Click(object sender, RoutedEventArgs e)
        {
            // Checking radio button 3 also ticks its checkbox and shows the path; unchecking
            // changes nothing here.
            if (MainVM.RadioButton3IsChecked)
            {
                MainVM.CheckBox3 = true;
                RegionPath[2].Visibility = Visibility.Visible;
            }
        }

        private void CheckBox3_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the checkbox also releases the radio button; Hidden keeps the path's layout
            // space, unlike Collapsed.
            if (!MainVM.CheckBox3)
            {
                MainVM.RadioButton3IsChecked = false;
                RegionPath[2].Visibility = Visibility.Hidden;
            }
            else
                RegionPath[2].Visibility = Visibility.Visible;
        }


        /// <summary>
        /// 删除扇环
        /// </summary>
        private void DeleteSector_Click(object sender, RoutedEventArgs e)
        {

            canvas.Children.Remove(RulerPath);

            arrayList.Clear();//清空线段

            // up only advances while it is behind enter, so this handler never pushes it past
            // enter.
            if (enter > up)
            {
                up++;
            }

            // Records the cancel as the current operation rather than acting on it here.
            operation = ViewModel.Common.Operation.CancelSector;

        }


        /// <summary>
        /// 滚动到电机分析结果的末尾
        /// </summary>
        public void GetMotorAnalysisResults()
        {
            // Invoke blocks until the scroll runs on the UI thread, so background threads can call
            // this; with no Application.Current nothing happens.
            System.Windows.Application.Current?.Dispatcher.Invoke(() =>
            {
                this.MotorAnalysisResults.ScrollToEnd();
                return;

            });
        }


    }
}
