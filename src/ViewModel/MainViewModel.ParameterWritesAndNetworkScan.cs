/*
 * Turns the APD, LDD and AGC settings on the view model into device writes, exposes live
 * measurement values for binding, and scans the local IPv4 subnets for reachable hosts. Each write
 * command either calls Communication.Write with a two-byte big-endian value on the LS01_SF_V2
 * path, or builds space-separated hex frames and passes them to Send. A command stops at the first
 * failure with a warning looked up from application resources, and shows a success message only
 * when every step succeeded. The scan runs on a task: Worker_DoWork walks each active adapter,
 * GenerateIPRange lists its subnet's hosts, ScanActiveIPs pings them under the shared
 * semaphoreSlim, and GetMacAddressAsync reads the ARP table for each responder. Responders with a
 * MAC address are added to ScanResults on the UI thread, and ResultListSelected copies a picked
 * entry into IP.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MessageBox = IXRALIN.资源.MessageBox;

namespace IXRALIN.ViewModel
{
    internal partial class MainViewModel : NotificationObject
    {
        #region variable

        #region APD_V

        /// <summary>
        /// Writes every APD, LDD and AGC setting in seven frames addressed to CommunicationMCUID,
        /// while the single-setting commands below address RangingMCUID. Each frame is F4 01, the
        /// ID, 10, a two-byte start position, a word count, a byte count of twice that, and then
        /// each value as a big-endian 16-bit word. Frames go out in order, and the first failed
        /// Send ends the command with a warning, leaving earlier frames already written. No
        /// LidarType branch is made here.
        /// </summary>
        public BaseCommand WriteAllData
        {
            get
            {
                if (writeAllData == null)
                {
                    writeAllData = new BaseCommand(o =>
                    {
                        // The mode goes out one larger than the property, so 0 is sent as 00 01
                        // and 2 as 00 03. Only the low 16 bits survive the masks, so a value of
                        // 70000 (0x11170) would be sent as 11 70.
                        var frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 37 08 00 01 00 02 " + ((Convert.ToInt32(APD_V_Adjust_Mode + 1) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(APD_V_Adjust_Mode + 1)   & 0xFF).ToString("X2");
                        // Send's boolean result is the only failure signal checked; on false the
                        // command returns before any later frame is built.
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        // The fixed value and the switch go out together as two consecutive words
                        // at 37 6F and 37 70, the same positions Write1 and Write2 write one at a
                        // time.
                        frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 37 6F 00 02 00 04 " + ((Convert.ToInt32(APD_V_FixValue) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(APD_V_FixValue) & 0xFF).ToString("X2") + " " +
                            ((Convert.ToInt32(APD_V_Switch) & 0xFF00) >> 8).ToString("X2") + " " +
                             (Convert.ToInt32(APD_V_Switch)  & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        // Same layout as the APD pair, but under 38; the mode is again sent one
                        // larger than the property.
                        frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 38 08 00 01 00 02 " + ((Convert.ToInt32(LDD_V_Adjust_Mode + 1) & 0xFF00) >> 8).ToString("X2") + " " +
                            (Convert.ToInt32(LDD_V_Adjust_Mode + 1) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 38 6F 00 02 00 04 " + ((Convert.ToInt32(LDD_V_FixValue) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(LDD_V_FixValue) & 0xFF).ToString("X2") + " " +
                            ((Convert.ToInt32(LDD_V_Switch) & 0xFF00) >> 8).ToString("X2") + " " +
                             (Convert.ToInt32(LDD_V_Switch) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        // Three words from 39 00: the mode plus one, then the left and right
                        // voltages times ten. Convert.ToInt32 rounds a fractional result rather
                        // than truncating, so a left value of 12.5 is sent as 125, which is 00 7D.
                        frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 39 00 00 03 00 06 " + ((Convert.ToInt32(AGC_Adjust_Mode + 1) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(AGC_Adjust_Mode + 1) & 0xFF).ToString("X2") + " " +
                            ((Convert.ToInt32(AGC_V_Left * 10) & 0xFF00) >> 8).ToString("X2") + " " +
                             (Convert.ToInt32(AGC_V_Left * 10) & 0xFF).ToString("X2") + " " +
                             ((Convert.ToInt32(AGC_V_Right * 10) & 0xFF00) >> 8).ToString("X2") + " " +
                             (Convert.ToInt32(AGC_V_Right * 10) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        // AGC_Value sits at 39 05, apart from the three-word block, so it needs a
                        // frame of its own.
                        frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 39 05 00 01 00 02 " + ((Convert.ToInt32(AGC_Value) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(AGC_Value) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        // VMAG and CFD are each scaled by 100 and written as the consecutive words
                        // 39 07 and 39 08; a value of 1.23 goes out as 123, which is 00 7B.
                        frameHex = "F4 01 " + CommunicationMCUID.ToString("X2") + " 10 39 07 00 02 00 04 " + ((Convert.ToInt32(VMAG_Value * 100) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(VMAG_Value * 100) & 0xFF).ToString("X2") + " " +
                            ((Convert.ToInt32(CFD_Value * 100) & 0xFF00) >> 8).ToString("X2") + " " +
                            (Convert.ToInt32(CFD_Value * 100) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        // Reached only when all seven Sends returned true.
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                // The command is built on first read and cached in the backing field, so every
                // binding shares one instance; the same pattern holds for each command below.
                return writeAllData;
            }
        }

        /// <summary>
        /// Writes the APD adjust mode and fixed value. On LS01_SF_V2 it calls Communication.Write
        /// with 40013 for the mode and then 40078 for the value, the second only after the first
        /// succeeds. Other types send two one-word frames to RangingMCUID, at 37 08 and 37 6F. On
        /// either path, success is shown only when both writes succeeded.
        /// </summary>
        public BaseCommand Write1
        {
            get
            {
                if (write1 == null)
                {
                    write1 = new BaseCommand(o =>
                    {
                        if (LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            // Addition binds tighter than >>, so the high byte is (mode + 1) >> 8,
                            // and the byte cast keeps the low eight bits; a mode of 0 yields {
                            // 0x00, 0x01 }.
                            if (Communication.Write(40013, 0x01, new byte[2] { (byte)(APD_V_Adjust_Mode + 1 >> 8), (byte)(APD_V_Adjust_Mode + 1) }))
                            {
                                if(Communication.Write(40078, 0x01, new byte[2] { (byte)((int)APD_V_FixValue >> 8), (byte)APD_V_FixValue }))
                                {
                                    MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                                }
                                else
                                {
                                    MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                                }
                            }
                            else
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            }
                        }
                        else
                        {
                            // Same positions as in WriteAllData, but addressed to RangingMCUID.
                            var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 37 08 00 01 00 02 " + ((APD_V_Adjust_Mode + 1 & 0xFF00) >> 8).ToString("X2") + " " +
                           (APD_V_Adjust_Mode + 1 & 0xFF).ToString("X2");
                            if (!Send(frameHex))
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                                return;
                            }
                            // The word count here is 00 01, so only the fixed value is written;
                            // the switch at 37 70 is written by Write2.
                            frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 37 6F 00 01 00 02 " + (((int)APD_V_FixValue & 0xFF00) >> 8).ToString("X2") + " " +
                               ((int)APD_V_FixValue & 0xFF).ToString("X2");
                            if (!Send(frameHex))
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                                return;
                            }
                            MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                        }
                    });
                }
                return write1;
            }
        }

        /// <summary>
        /// Writes only the APD switch: to 40079 on LS01_SF_V2, next to the fixed value at 40078,
        /// and otherwise as one word at 37 70. The early return keeps the LS01_SF_V2 path from also
        /// sending the frame.
        /// </summary>
        public BaseCommand Write2
        {
            get
            {
                if (write2 == null)
                {
                    write2 = new BaseCommand(o =>
                    {
                        if (LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            if (Communication.Write(40079, 0x01, new byte[2] { (byte)(APD_V_Switch >> 8), (byte)(APD_V_Switch) }))
                            {
                                MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                            }
                            else
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            }
                            return;
                        }
                        var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 37 70 00 01 00 02 " + ((Convert.ToInt32(APD_V_Switch) & 0xFF00) >> 8).ToString("X2") + " " +
                          (Convert.ToInt32(APD_V_Switch) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                return write2;
            }
        }

        #endregion

        #region LDD_V

        /// <summary>
        /// LDD counterpart of Write1: 40083 and then 40148 on LS01_SF_V2, otherwise frames at 38 08
        /// and 38 6F. The mode is sent plus one, and the value is written only after the mode write
        /// succeeded.
        /// </summary>
        public BaseCommand Write3
        {
            get
            {
                if (write3 == null)
                {
                    write3 = new BaseCommand(o =>
                    {
                        if (LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            if (Communication.Write(40083, 0x01, new byte[2] { (byte)(LDD_V_Adjust_Mode + 1 >> 8), (byte)(LDD_V_Adjust_Mode + 1) }))
                            {
                                if (Communication.Write(40148, 0x01, new byte[2] { (byte)((int)LDD_V_FixValue >> 8), (byte)LDD_V_FixValue }))
                                {
                                    MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                                }
                                else
                                {
                                    MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                                }
                            }
                            else
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            }
                        }
                        else
                        {
                            var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 38 08 00 01 00 02 " + ((Convert.ToInt32(LDD_V_Adjust_Mode + 1) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(LDD_V_Adjust_Mode + 1) & 0xFF).ToString("X2");
                            if (!Send(frameHex))
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                                return;
                            }
                            frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 38 6F 00 01 00 02 " + ((Convert.ToInt32(LDD_V_FixValue) & 0xFF00) >> 8).ToString("X2") + " " +
                               (Convert.ToInt32(LDD_V_FixValue) & 0xFF).ToString("X2");
                            if (!Send(frameHex))
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                                return;
                            }
                            MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                        }
                    });
                }
                return write3;
            }
        }

        /// <summary>
        /// LDD counterpart of Write2: 40149 on LS01_SF_V2, otherwise one word at 38 70.
        /// </summary>
        public BaseCommand Write4
        {
            get
            {
                if (write4 == null)
                {
                    write4 = new BaseCommand(o =>
                    {
                        if (LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            if (Communication.Write(40149, 0x01, new byte[2] { (byte)(LDD_V_Switch >> 8), (byte)(LDD_V_Switch) }))
                            {
                                MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                            }
                            else
                            {
                                MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            }
                            return;
                        }
                        var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 38 70 00 01 00 02 " + ((Convert.ToInt32(LDD_V_Switch) & 0xFF00) >> 8).ToString("X2") + " " +
                          (Convert.ToInt32(LDD_V_Switch) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                return write4;
            }
        }
        #endregion

        #region AGC

        /// <summary>
        /// Sends the AGC mode plus one at 39 00 and then AGC_Value at 39 05 to RangingMCUID, with
        /// no LidarType branch. A failed first frame keeps the second from being sent.
        /// </summary>
        public BaseCommand Write5
        {
            get
            {
                if (write5 == null)
                {
                    write5 = new BaseCommand(o =>
                    {
                        var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 39 00 00 01 00 02 " + ((Convert.ToInt32(AGC_Adjust_Mode + 1) & 0xFF00) >> 8).ToString("X2") + " " +
                       (Convert.ToInt32(AGC_Adjust_Mode + 1) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 39 05 00 01 00 02 " + ((Convert.ToInt32(AGC_Value) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(AGC_Value) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                return write5;
            }
        }

        /// <summary>
        /// Writes the left and right AGC voltages as two words from 39 01, each multiplied by ten
        /// and rounded. These positions match the second and third words of the three-word frame in
        /// WriteAllData.
        /// </summary>
        public BaseCommand Write6
        {
            get
            {
                if (write6 == null)
                {
                    write6 = new BaseCommand(o =>
                    {
                        var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 39 01 00 02 00 04 " + ((Convert.ToInt32(AGC_V_Left * 10) & 0xFF00) >> 8).ToString("X2") + " " +
                         (Convert.ToInt32(AGC_V_Left * 10) & 0xFF).ToString("X2") + " " +
                          ((Convert.ToInt32(AGC_V_Right * 10) & 0xFF00) >> 8).ToString("X2") + " " +
                           (Convert.ToInt32(AGC_V_Right * 10) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                return write6;
            }
        }

        /// <summary>
        /// Writes VMAG_Value times 100 as one word at 39 07, so 2.5 goes out as 250, which is 00
        /// FA. A scaled value above 65535 keeps only its low 16 bits.
        /// </summary>
        public BaseCommand Write7
        {
            get
            {
                if (write7 == null)
                {
                    write7 = new BaseCommand(o =>
                    {
                        var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 39 07 00 01 00 02 " + ((Convert.ToInt32(VMAG_Value  * 100) & 0xFF00) >> 8).ToString("X2") + " " +
                         (Convert.ToInt32(VMAG_Value * 100) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                return write7;
            }
        }

        /// <summary>
        /// Writes CFD_Value times 100 as one word at 39 08, the position after VMAG.
        /// </summary>
        public BaseCommand Write8
        {
            get
            {
                if (write8 == null)
                {
                    write8 = new BaseCommand(o =>
                    {
                        var frameHex = "F4 01 " + RangingMCUID.ToString("X2") + " 10 39 08 00 01 00 02 " + ((Convert.ToInt32(CFD_Value * 100) & 0xFF00) >> 8).ToString("X2") + " " +
                         (Convert.ToInt32(CFD_Value * 100) & 0xFF).ToString("X2");
                        if (!Send(frameHex))
                        {
                            MessageBox.Warning(Application.Current.FindResource("DataWriteFailure")?.ToString() ?? "");
                            return;
                        }
                        MessageBox.Success(Application.Current.FindResource("WriteDataSuccessfully")?.ToString() ?? "");
                    });
                }
                return write8;
            }
        }

        #endregion



        #region LDD

        /// <summary>
        /// Each display property below stores its value and raises PropertyChanged with its name as
        /// a string literal on every assignment, even when the value is unchanged. The literal must
        /// be kept in step with the property name, or bindings stop updating.
        /// </summary>
        public double LDD_Temp
        {
            get { return lDD_Temp; }
            set { lDD_Temp = value; RaisePropertyChanged("LDD_Temp"); }
        }

        public double LDD_V
        {
            get { return lDD_V; }
            set { lDD_V = value; RaisePropertyChanged("LDD_V"); }
        }

        public double LDD_HV_Obj
        {
            get { return lDD_HV_Obj; }
            set { lDD_HV_Obj = value; RaisePropertyChanged("LDD_HV_Obj"); }
        }

        #endregion


        #region APD

        public double APD_Temp
        {
            get { return aPD_Temp; }
            set { aPD_Temp = value; RaisePropertyChanged("APD_Temp"); }
        }

        public double APD_V
        {
            get { return aPD_V; }
            set { aPD_V = value; RaisePropertyChanged("APD_V"); }
        }

        public double APD_HV_Obj
        {
            get { return aPD_HV_Obj; }
            set { aPD_HV_Obj = value; RaisePropertyChanged("APD_HV_Obj"); }
        }

        #endregion


        #region Echo

        public double Echo_Intensity_ADC
        {
            get { return echo_Intensity_ADC; }
            set { echo_Intensity_ADC = value; RaisePropertyChanged("Echo_Intensity_ADC"); }
        }

        public double Echo_GP22_STAT
        {
            get { return echo_GP22_STAT; }
            set { echo_GP22_STAT = value; RaisePropertyChanged("Echo_GP22_STAT"); }
        }

        public int TOF
        {
            get { return tOF; }
            set { tOF = value; RaisePropertyChanged("TOF"); }
        }

        public int Echo_GP22_STAT_PulseWidth
        {
            get { return echo_GP22_STAT_PulseWidth; }
            set { echo_GP22_STAT_PulseWidth = value; RaisePropertyChanged("Echo_GP22_STAT_PulseWidth"); }
        }

        public int Echo_Pulse_Width_Time
        {
            get { return echo_Pulse_Width_Time; }
            set { echo_Pulse_Width_Time = value; RaisePropertyChanged("Echo_Pulse_Width_Time"); }
        }

        public int Rraw
        {
            get { return rraw; }
            set { rraw = value; RaisePropertyChanged("Rraw"); }
        }

        public int Deviation
        {
            get { return deviation; }
            set { deviation = value; RaisePropertyChanged("Deviation"); }
        }

        public int Rtrue
        {
            get { return rtrue; }
            set { rtrue = value; RaisePropertyChanged("Rtrue"); }
        }

        #endregion

        #region AGC

        public int AGC_Feedback_ADC
        {
            get { return aGC_Feedback_ADC; }
            set { aGC_Feedback_ADC = value; RaisePropertyChanged("AGC_Feedback_ADC"); }
        }

        public int AGC_DA
        {
            get { return aGC_DA; }
            set { aGC_DA = value; RaisePropertyChanged("AGC_DA"); }
        }

        public int AGC
        {
            get { return aGC; }
            set { aGC = value; RaisePropertyChanged("AGC"); }
        }

        #endregion

        public string STAT
        {
            get { return sTAT; }
            set { sTAT = value; RaisePropertyChanged("STAT"); }
        }

        public double Distance
        {
            get { return distance; }
            set { distance = value; RaisePropertyChanged("Distance"); }
        }

        public double FitDistance
        {
            get { return fitDistance; }
            set { fitDistance = value; RaisePropertyChanged("FitDistance"); }
        }

        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; RaisePropertyChanged("Frequency"); }
        }

        public int Sum
        {
            get { return _sum; }
            set { _sum = value; RaisePropertyChanged("Sum"); }
        }

        public int Errornum
        {
            get { return _errornum; }
            set { _errornum = value; RaisePropertyChanged("Errornum"); }
        }

        public int StartAngle
        {
            get { return startAngle; }
            set { startAngle = value; RaisePropertyChanged("StartAngle"); }
        }

        public int FinishAngle
        {
            get { return finishAngle; }
            set { finishAngle = value; RaisePropertyChanged("FinishAngle"); }
        }

        public int Resolution
        {
            get { return resolution; }
            set { resolution = value; RaisePropertyChanged("Resolution"); }
        }

        /// <summary>
        /// Assigning a new collection raises a change for the property itself, while additions and
        /// removals inside it are reported by ObservableCollection.
        /// </summary>
        public ObservableCollection<string> TestResults
        {
            get { return testResults; }
            set { testResults = value; RaisePropertyChanged("TestResults"); }
        }

        public ObservableCollection<string> NetworkCards
        {
            get { return networkCards; }
            set { networkCards = value; RaisePropertyChanged("NetworkCards"); }
        }


        /// <summary>
        /// Stored as given, with no range check against the count of NetworkCards.
        /// </summary>
        public int NetworkSelectedIndex
        {
            get { return networkSelectedIndex; }
            set { networkSelectedIndex = value;RaisePropertyChanged("NetworkSelectedIndex"); }
        }



        #endregion

        #region scanning
        /// <summary>
        /// StartScanning calls Clear on this collection directly, so it must be non-null when a
        /// scan starts. ScanActiveIPs adds to it only through the dispatcher.
        /// </summary>
        public ObservableCollection<ScanResult> ScanResults
        {
            get { return scanResults; }
            set { scanResults = value; RaisePropertyChanged("ScanResults"); }
        }

        public BaseCommand StartScanning
        {
            get
            {
                if (startScanning == null)
                {
                    startScanning = new BaseCommand(o =>
                    {
                        // Clear runs on the thread executing the command, before the task starts,
                        // so results from an earlier scan are gone before new ones arrive. Nothing
                        // blocks a second scan while one is running; the duplicate check in
                        // ScanActiveIPs keeps each IP listed once.
                        ScanResults.Clear();
                        // Worker_DoWork is async void, so this task finishes when the method
                        // reaches its first await, and the rest of the scan continues without
                        // being tracked by the task.
                        Task task = new Task(Worker_DoWork);
                        task.Start();
                    });
                }
                return startScanning;
            }
        }

        /// <summary>
        /// Set from a picked scan entry by ResultListSelected.
        /// </summary>
        public string IP
        {
            get { return iP; }
            set { iP = value; RaisePropertyChanged("IP"); }
        }

        public RelayCommand ResultListSelected
        {
            get
            {
                if (resultListSelected == null)
                {
                    // The parameter must be non-null, because ToString is called on it without a
                    // check.
                    resultListSelected = new RelayCommand(o =>
                    {
                        IP = o.ToString();
                    });
                }
                return resultListSelected;
            }
        }
        #endregion

        /// <summary>
        /// Keeps adapters that are up, are not loopback and support IPv4, so adapters that are down
        /// or IPv6-only are never scanned.
        /// </summary>
        public List<NetworkInterface> GetActiveNetworkInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                                   .Where(nic => nic.OperationalStatus == OperationalStatus.Up &&
                                                 nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                                                 nic.Supports(NetworkInterfaceComponent.IPv4))
                                   .ToList();
        }
        /// <summary>
        /// Scans each adapter's subnet in turn, awaiting one scan before starting the next. An
        /// exception from adapter enumeration, range building or starting a scan ends the whole
        /// loop and shows the NetworkCardSettingError message, so later adapters are not scanned.
        /// </summary>
        private async void Worker_DoWork()
        {
            try
            {
                foreach (var nic in GetActiveNetworkInterfaces())
                {
                    var networkInfo = GetLocalNetworkInfo(nic);
                    // Skips adapters that have no IPv4 address and any case where the mask came
                    // back null.
                    if (networkInfo.Item1 == null || networkInfo.Item2 == null) continue;

                    var ipRange = GenerateIPRange(networkInfo.Item1, networkInfo.Item2);
                    var activeIPs = await ScanActiveIPs(ipRange);
                }

            }
            catch {
                MessageBox.Warning( Application.Current.FindResource("NetworkCardSettingError")?.ToString() ?? "");
            }
        }

        #region ScanLocalIPs
        /// <summary>
        /// Returns the first IPv4 unicast address of the adapter together with its mask, ignoring
        /// any further IPv4 addresses. When there are none, both tuple items are null, which
        /// Worker_DoWork checks.
        /// </summary>
        private Tuple<IPAddress, IPAddress> GetLocalNetworkInfo(NetworkInterface networkInterface)
        {
            foreach (UnicastIPAddressInformation unicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
            {
                if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return Tuple.Create(unicastIPAddressInformation.Address, unicastIPAddressInformation.IPv4Mask);
                }
            }
            return Tuple.Create<IPAddress, IPAddress>(null, null);
        }

        private List<IPAddress> GenerateIPRange(IPAddress ip, IPAddress mask)
        {
            var ipBytes = ip.GetAddressBytes();
            var maskBytes = mask.GetAddressBytes();

            var networkAddress = new byte[4];
            var broadcastAddress = new byte[4];

            for (var i = 0; i < 4; i++)
            {
                networkAddress[i] = (byte)(ipBytes[i] & maskBytes[i]);
                // The ~ operator widens the mask byte to an int with its high bits set, and the
                // byte cast keeps the low eight. A mask byte of 255 therefore gives the network
                // byte, and 0 gives 255.
                broadcastAddress[i] = (byte)(networkAddress[i] | ~maskBytes[i]);
            }

            // The string round trip yields the same four byte values as integers.
            var networkBase = new IPAddress(networkAddress).ToString().Split('.').Select(int.Parse).ToArray();
            var broadcastEnd = new IPAddress(broadcastAddress).ToString().Split('.').Select(int.Parse).ToArray();

            var ipRange = new List<IPAddress>();
            // Starting after the network octet and stopping before the broadcast octet excludes
            // both addresses; a /31 or /32 mask leaves no value in between.
            for (var i = networkBase[3] + 1; i < broadcastEnd[3]; i++)
            {
                var newIpString = $"{networkBase[0]}.{networkBase[1]}.{networkBase[2]}.{i}";
                ipRange.Add(IPAddress.Parse(newIpString));
            }

            return ipRange;
        }

        /// <summary>
        /// Pings each address with a 100 ms timeout and completes the returned task once every
        /// address is accounted for, either by its completion handler or by a SendAsync that threw.
        /// semaphoreSlim caps the number of outstanding pings, and its Wait blocks the calling
        /// thread until a slot frees, so this loop runs synchronously. The result holds the
        /// addresses that replied and had a MAC address found.
        /// </summary>
        private Task<List<IPAddress>> ScanActiveIPs(List<IPAddress> ipList)
        {
            var tcs = new TaskCompletionSource<List<IPAddress>>();
            var activeIPs = new List<IPAddress>();
            // Counted down once per address; the decrement that reaches zero completes the task.
            var remaining = ipList.Count;

            // Guards activeIPs, since several completion handlers may add to it at once.
            object lockObj = new object();

            foreach (var ip in ipList)
            {
                
                // Released exactly once per address: in the completion handler, or in the catch
                // below when SendAsync throws.
                semaphoreSlim.Wait();
                var pingSender = new Ping();
                pingSender.PingCompleted += async (sender, e) =>
                {
                    // The slot and the Ping are freed before the MAC lookup, so the next ping can
                    // start while arp runs.
                    semaphoreSlim.Release();
                    pingSender.Dispose();
                    // A ping that fails with an error (e.g. network unreachable) has no reply.
                    var address = e.Reply?.Address;
                    if (e.Reply?.Status == IPStatus.Success)
                    {
                        // 获取 MAC 地址并添加到 activeIPs
                        var macAddress = await GetMacAddressAsync(address);
                        // A responder whose IP is not found in the arp output is left out of both
                        // activeIPs and ScanResults.
                        if (macAddress != null)
                        {
                            lock (lockObj)
                            {
                                activeIPs.Add(address);
                            }
                            // Skips an IP that is already listed, for example when two adapters
                            // are on the same subnet. The check and the add go through the
                            // dispatcher because ScanResults is bound to the UI, and WPF requires a
                            // bound ObservableCollection to be read and changed on the UI thread.
                            App.Current.Dispatcher.Invoke(() =>
                            {
                                if (!ScanResults.Any(x => x.Ip == address.ToString()))
                                    ScanResults.Add(new ScanResult { Ip = address.ToString() ,Mac= macAddress });
                            });
                        }
                    }

                    // The decrement comes after the awaited MAC lookup, so the task completes only
                    // after every lookup in this scan has finished; TrySetResult does not throw if
                    // a result is already set.
                    if (Interlocked.Decrement(ref remaining) == 0)
                    {
                        tcs.TrySetResult(activeIPs);
                    }
                };

                try
                {
                    // SendAsync returns at once, and the outcome, a reply or a timeout after 100
                    // ms, arrives through PingCompleted.
                    pingSender.SendAsync(ip, 100, null);
                }
                catch
                {
                    // A synchronous throw is treated as a finished address, so the slot release,
                    // the dispose and the countdown happen here instead of in the handler.
                    semaphoreSlim.Release();
                    pingSender.Dispose();
                    if (Interlocked.Decrement(ref remaining) == 0)
                    {
                        tcs.TrySetResult(activeIPs);
                    }
                }
            }

            // An empty range (e.g. a /31 or /32 mask) has no ping to complete the task.
            if (ipList.Count == 0)
            {
                tcs.TrySetResult(activeIPs);
            }
            return tcs.Task;
        }

        public async Task<string> GetMacAddressAsync(IPAddress ip)
        {
            try
            {
                // 构建arp命令行参数
                var psi = new ProcessStartInfo
                {
                    FileName = "arp",
                    Arguments = "-a",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                // 启动arp进程
                using (var process = Process.Start(psi))
                {
                    // 异步读取arp命令输出
                    var output = await process.StandardOutput.ReadToEndAsync();

                    // 正则表达式匹配 MAC 地址
                    var match = Regex.Match(output, @"^\s*" + Regex.Escape(ip.ToString()) + @"\s+((?:[0-9a-fA-F]{2}[:-]){5}[0-9a-fA-F]{2})", RegexOptions.Multiline);

                    if (match.Success)
                    {
                        return match.Groups[1].Value;
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
        #endregion

        /// <summary>
        /// These bindable settings are stored as given, so zero or negative values are not
        /// rejected.
        /// </summary>
        public int TestLaps
        {
            get { return testLaps; }
            set { testLaps = value; RaisePropertyChanged("TestLaps"); }
        }

        public int NumberOfMovingAverages
        {
            get { return numberOfMovingAverages; }
            set { numberOfMovingAverages = value; RaisePropertyChanged("NumberOfMovingAverages"); }
        }




    }
}
