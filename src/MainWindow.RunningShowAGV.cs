/*
 * Decodes one running-status frame from the lidar into a text log record, on-screen readings and
 * view-model state. RunningShowAGV first passes the frame to Refresh. Refresh rebuilds the value
 * cells and zone colours of the real-time grids on the UI thread. RunningShowAGV then builds a
 * multi-line text record, shows four temperatures, lists newly raised fault bits and sets the
 * output and zone indicators. Both methods read fixed big-endian offsets. Several choices depend
 * on IXRALIN.Model.Lidar.LidarType, on SoftwareVersion, and on whether the motor turn count in
 * bytes 6–9 is odd or even. The fields lastM1FaultWord and lastM2FaultWord carry fault state from
 * one frame to the next, and the textBlocks lists carry the cells created for the previous frame.
 */
namespace IXRALIN {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        /// <summary>
        /// Running解析数据
        /// </summary>
        /// <param name="bytes"></param>
        private void RunningShowAGV(byte[] bytes) {
            // Every exception is written to the text log, and a frame too short for any index
            // below is dropped. The frame's own text is written only after all fields are read,
            // so a frame under 190 bytes produces no decoded text at all.
            try {
                // Refresh runs before any text is built, so grid cells and safety counts can
                // update even for a frame too short for the text fields. Dispatcher.Invoke passes
                // an exception raised on the UI thread back to the caller, so an index error
                // inside Refresh reaches the catch below and skips the rest of this method.
                this.Refresh(bytes);
                string RunningLogInfo = "";
                // Bytes 6–9 form the motor turn count, most significant byte first: 00 00 01 2C
                // gives 300. Refresh reads the same four bytes and uses the count's parity to
                // choose which grid cells get real values.
                RunningLogInfo = RunningLogInfo + ("\n电机运行圈数:  " + Convert.ToInt32((((bytes[6] << 24) 
                                | (bytes[7] << 16)) 
                                | (bytes[8] << 8)) 
                                | bytes[9]).ToString()) + Environment.NewLine;
                // Each object takes ten bytes: first-beam angle, its distance, last-beam angle,
                // its distance, and size, each a big-endian 16-bit value. Angles are cast to short
                // and divided by the integer 10, so this record drops the tenth: 0x0385 (901) is
                // written as 90 and 0xFFF1 (-15) as -1. Distances and sizes are read unsigned,
                // from 0 to 65535.
                RunningLogInfo = RunningLogInfo + ("区域1物体1第一束激光角度:  " + ((((short)((bytes[38] << 8) 
                                | bytes[39])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[40] << 8) | bytes[41]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[42] << 8) 
                                | bytes[43])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[44] << 8) 
                            | bytes[45]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[46] << 8) | bytes[47]).ToString()) + Environment.NewLine;
                // The second and third objects of zone 1 follow at bytes 48 and 58, with the same
                // five-field layout.
                RunningLogInfo = RunningLogInfo + " 物体2第一束激光角度:" + ((((short)((bytes[48] << 8) 
                                | bytes[49])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[50] << 8) | bytes[51]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[52] << 8) 
                                | bytes[53])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[54] << 8) 
                            | bytes[55]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[56] << 8) | bytes[57]).ToString() + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + " 物体3第一束激光角度:  " + ((((short)((bytes[58] << 8) 
                                | bytes[59])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[60] << 8) | bytes[61]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[62] << 8) 
                                | bytes[63])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[64] << 8) 
                            | bytes[65]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[66] << 8) | bytes[67]).ToString() + Environment.NewLine;
                // Byte 68, after the three objects, is logged as zone 1's detection status. Byte
                // 69 is not read.
                RunningLogInfo = RunningLogInfo + (" 检测状态:   " + Convert.ToInt32(bytes[68]).ToString()) + Environment.NewLine;
                // Zone 2 repeats the layout 32 bytes later, with objects at 70, 80 and 90 and its
                // status at byte 100. Refresh reads this zone's first object as words 35–39 for
                // its grid cells.
                RunningLogInfo = RunningLogInfo + ("区域2物体1第一束激光角度:  " + ((((short)((bytes[70] << 8) 
                                | bytes[71])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[72] << 8) | bytes[73]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[74] << 8) 
                                | bytes[75])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[76] << 8) 
                            | bytes[77]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[78] << 8) | bytes[79]).ToString()) + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + " 物体2第一束激光角度:" + ((((short)((bytes[80] << 8) 
                                | bytes[81])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[82] << 8) | bytes[83]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[84] << 8) 
                                | bytes[85])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[86] << 8) 
                            | bytes[87]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[88] << 8) | bytes[89]).ToString() + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + " 物体3第一束激光角度:  " + ((((short)((bytes[90] << 8) 
                                | bytes[91])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[92] << 8) | bytes[93]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[94] << 8) 
                                | bytes[95])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[96] << 8) 
                            | bytes[97]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[98] << 8) | bytes[99]).ToString() + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + (" 检测状态:   " + Convert.ToInt32(bytes[100]).ToString()) + Environment.NewLine;
                // Zone 3 objects start at bytes 102, 112 and 122, with its status at byte 132.
                // Nothing from bytes 133 to 165 goes into this text record.
                RunningLogInfo = RunningLogInfo + ("区域3物体1第一束激光角度:  " + ((((short)((bytes[102] << 8) 
                                | bytes[103])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[104] << 8) | bytes[105]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[106] << 8) 
                                | bytes[107])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[108] << 8) 
                            | bytes[109]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[110] << 8) | bytes[111]).ToString()) + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + " 物体2第一束激光角度:" + ((((short)((bytes[112] << 8) 
                                | bytes[113])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[114] << 8) | bytes[115]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[116] << 8) 
                                | bytes[117])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[118] << 8) 
                            | bytes[119]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[120] << 8) | bytes[121]).ToString() + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + " 物体3第一束激光角度:  " + ((((short)((bytes[122] << 8) 
                                | bytes[123])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[124] << 8) | bytes[125]).ToString() + "     最后一束激光角度:  " + ((((short)((bytes[126] << 8) 
                                | bytes[127])) 
                                / 10)).ToString() + " 距离: " + Convert.ToInt32((bytes[128] << 8) 
                            | bytes[129]).ToString() + " 尺寸: " + 
                    Convert.ToInt32((bytes[130] << 8) | bytes[131]).ToString() + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + (" 检测状态:   " + Convert.ToInt32(bytes[132]).ToString()) + Environment.NewLine;
                // Bytes 166–177 hold two triples of signed tenths: temperature, actual bias and
                // target bias, first for LDD and then for APD. The integer division truncates, so
                // 0x012D (301) is logged as 30°.
                RunningLogInfo = RunningLogInfo + ("LDD温度:" + ((((short)((bytes[166] << 8) 
                                | bytes[167])) 
                                / 10)).ToString() + "° 实际偏压: " + ((((short)((bytes[168] << 8) 
                                | bytes[169])) 
                                / 10)).ToString() + "V 目标偏压: " + ((((short)((bytes[170] << 8) 
                                | bytes[171])) 
                                / 10)).ToString() + "V") + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + ("APD温度:" + ((((short)((bytes[172] << 8) 
                                | bytes[173])) 
                                / 10)).ToString() + "° 实际偏压: " + ((((short)((bytes[174] << 8) 
                                | bytes[175])) 
                                / 10)).ToString() + "V 目标偏压: " + ((((short)((bytes[176] << 8) 
                                | bytes[177])) 
                                / 10)).ToString() + "V") + Environment.NewLine;
                // Bytes 178–189 repeat the LDD and APD triples for the values captured at fault
                // time. The UI step below shows both of these fault-time temperatures next to the
                // live ones.
                RunningLogInfo = RunningLogInfo + ("LDD温度(故障时):" + ((((short)((bytes[178] << 8) 
                                | bytes[179])) 
                                / 10)).ToString() + "° 实际偏压(故障时): " + ((((short)((bytes[180] << 8) 
                                | bytes[181])) 
                                / 10)).ToString() + "V 目标偏压(故障时): " + ((((short)((bytes[182] << 8) 
                                | bytes[183])) 
                                / 10)).ToString() + "V") + Environment.NewLine;
                RunningLogInfo = RunningLogInfo + ("APD温度(故障时):" + ((((short)((bytes[184] << 8) 
                                | bytes[185])) 
                                / 10)).ToString() + "° 实际偏压(故障时): " + ((((short)((bytes[186] << 8) 
                                | bytes[187])) 
                                / 10)).ToString() + "V 目标偏压(故障时): " + ((((short)((bytes[188] << 8) 
                                | bytes[189])) 
                                / 10)).ToString() + "V") + Environment.NewLine;
                // The record is written before the UI and fault steps. A failure in those steps
                // therefore still leaves this frame's decoded values in the log.
                IXRALIN.ViewModel.Common.ReadAndWritetxt.Instance.Info(RunningLogInfo);
                // Invoke runs the lambda on the UI thread and waits for it to finish, because the
                // text blocks can only be changed on that thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(()=>{
                        // The four labels use the same integer-tenths reading as the log, so
                        // 0xFFF6 (-10) shows as -1°. Only the temperatures are shown on screen,
                        // not the bias voltages.
                        this.APDTemperature.Text = ((((short)((bytes[172] << 8) 
                                    | bytes[173])) 
                                    / 10)).ToString() + "°";
                        this.APDTemperatureInCaseOfFailure.Text = ((((short)((bytes[184] << 8) 
                                    | bytes[185])) 
                                    / 10)).ToString() + "°";
                        this.LDDTemperature.Text = ((((short)((bytes[166] << 8) 
                                    | bytes[167])) 
                                    / 10)).ToString() + "°";
                        this.LDDTemperatureInCaseOfFailure.Text = ((((short)((bytes[178] << 8) 
                                    | bytes[179])) 
                                    / 10)).ToString() + "°";
                    }));
                
                // The fault words are bytes 16–19 (m1FaultWord) and 20–23 (m2FaultWord), big-endian. Bit n
                // maps to entry n of M1Faults or M2Faults, so both tables need 32 entries.
                int m1FaultWord = 0;
                int m2FaultWord = 0;
                
                // Each pass shifts the word left one byte and ORs in the next byte. Bytes 00 00 01
                // 04 give 0x104, which sets bits 2 and 8. If byte 16 is 0x80 or more, the int is
                // negative, but the per-bit test below still reads bit 31 correctly because it
                // keeps only the low bit after each shift.
                for (int index = 16; index <= 19; index++) {
                    m1FaultWord = ((m1FaultWord << 8) 
                                | Convert.ToInt32(bytes[index]));
                }
                
                // The M2 word is built the same way from bytes 20–23. Both words start at zero in
                // each call, so nothing from an earlier frame enters them.
                for (int index = 20; index <= 23; index++) {
                    m2FaultWord = ((m2FaultWord << 8) 
                                | Convert.ToInt32(bytes[index]));
                }
                
                // Entries from both words collect in this one string, so the frame appends at most
                // one block to the fault list.
                string faultText = "";
                // A word is listed only when it is non-zero and differs from the last one stored,
                // so a fault held over many frames appears once. A zero word is stored too, so a
                // fault that clears and recurs is listed again. M2 faults are listed before M1
                // faults.
                if ((m2FaultWord == 0)) {
                    this.lastM2FaultWord = 0;
                }
                else {
                    if ((m2FaultWord != this.lastM2FaultWord)) {
                        this.lastM2FaultWord = m2FaultWord;
                        // Bits are visited from 0 to 31, so entries come out lowest bit first: a
                        // word of 5 lists entry 0, then entry 2.
                        for (int index = 0; (index < 32); index++) {
                            if ((((m2FaultWord >> index) 
                                        & 1) 
                                        == 1)) {
                                // IsAdmin picks the full Description from the ErrorCode table.
                                // Other users see only the numeric Code.
                                if (this.IsAdmin) {
                                    faultText = (faultText + (IXRALIN.Model.ErrorCode.M2Faults[index].Description + ","));
                                }
                                else {
                                    faultText = (faultText + (IXRALIN.Model.ErrorCode.M2Faults[index].Code.ToString() + ","));
                                }
                            }
                        }
                    }
                }
                
                if ((m1FaultWord == 0)) {
                    this.lastM1FaultWord = 0;
                }
                else {
                    if ((m1FaultWord != this.lastM1FaultWord)) {
                        this.lastM1FaultWord = m1FaultWord;
                        for (int index = 0; (index < 32); index++) {
                            if ((((m1FaultWord >> index) 
                                        & 1) 
                                        == 1)) {
                                if (this.IsAdmin) {
                                    faultText = (faultText + (IXRALIN.Model.ErrorCode.M1Faults[index].Description + ","));
                                }
                                else {
                                    faultText = (faultText + (IXRALIN.Model.ErrorCode.M1Faults[index].Code.ToString() + ","));
                                }
                            }
                        }
                    }
                }
                
                // An empty string means neither word changed to a new non-zero value in this
                // frame, so nothing is appended.
                if ((faultText != "")) {
                    // Every entry was added with a trailing comma. Removing the last character
                    // leaves a comma-separated list such as "A,B".
                    faultText = faultText.Remove((faultText.Length - 1), 1);
                    // FaultContent is appended to here, not replaced, and a line of asterisks
                    // closes each block. Successive fault changes therefore stack up as separate
                    // blocks.
                    base.Dispatcher.Invoke(new System.Action(()=>{
                            this.MainVM.FaultContent += (faultText + "\n********************\n");
                        }));
                }
                
                // The indicator and zone updates run in a single UI-thread call. The lambda
                // captures bytes, so it reads the same frame as the text above.
                base.Dispatcher.Invoke(new System.Action(()=>{
                        // alarm becomes true when any of bits 0 to 2 of byte 37 is set. These are
                        // the same bits that colour the three zone statuses below: 0x04 sets alarm
                        // through bit 2, and 0x08 does not set it.
                        bool alarm = false;
                        if (((bytes[37] & 1) 
                                    > 0)) {
                            alarm = true;
                        }
                        if (((bytes[37] >> 1 & 1) 
                                    > 0)) {
                            alarm = true;
                        }
                        if (((bytes[37] >> 2 & 1) 
                                    > 0)) {
                            alarm = true;
                        }
                        // Bits 0 to 3 of byte 15 are stored as 0 or 1 in the four output flags and
                        // also colour path1, path3, path5 and path7 below. For example, 0x05 gives
                        // flags 1, 0, 1, 0.
                        this.Output1flag = (bytes[15] & 1);
                        this.Output2flag = (bytes[15] >> 1 & 1);
                        this.Output3flag = (bytes[15] >> 2 & 1);
                        this.Output4flag = (bytes[15] >> 3 & 1);
                        // Unlike the text record, angles here are divided by 10d and keep their
                        // tenths, so 901 becomes 90.1. The line covers only the first object of
                        // each zone (bytes 38, 70 and 102). It takes each zone's state from bits 0
                        // to 2 of byte 37, not from bytes 68, 100 and 132. OSSD is bit 0 of byte
                        // 14, and AUX1 repeats Output1flag.
                        string logLine = ((System.DateTime.Now.ToString("HH:mm:ss.fff") + ": AUX1:" + (this.Output1flag).ToString() + "  OSSD:" + (bytes[14] & 1).ToString() + "\n危险:起始角度:" + (((short)((bytes[38] << 8) 
                                    | bytes[39])) 
                                    / 10d).ToString() + "距离:" + Convert.ToInt32((bytes[40] << 8) 
                                    | bytes[41]).ToString() + "终止角度:" + (((short)((bytes[42] << 8) 
                                    | bytes[43])) 
                                    / 10d).ToString() + "距离:" + Convert.ToInt32((bytes[44] << 8) 
                                    | bytes[45]).ToString() + "\n尺寸:" + Convert.ToInt32((bytes[46] << 8) 
                                    | bytes[47]).ToString() + "检测状态" + (bytes[37] & 1).ToString() + "\n警戒1:起始角度:" + (((short)((bytes[70] << 8) 
                                    | bytes[71])) 
                                    / 10d).ToString() + "距离:" + Convert.ToInt32((bytes[72] << 8) 
                                    | bytes[73]).ToString() + "终止角度:" + (((short)((bytes[74] << 8) 
                                    | bytes[75])) 
                                    / 10d).ToString() + "距离:" + Convert.ToInt32((bytes[76] << 8) 
                                    | bytes[77]).ToString() + "\n尺寸:" + Convert.ToInt32((bytes[78] << 8) 
                                    | bytes[79]).ToString() + "检测状态" + (bytes[37] >> 1 & 1).ToString() + "\n警戒2:起始角度:" + (((short)((bytes[102] << 8) 
                                    | bytes[103])) 
                                    / 10d).ToString() + "距离:" + Convert.ToInt32((bytes[104] << 8) 
                                    | bytes[105]).ToString() + "终止角度:" + (((short)((bytes[106] << 8) 
                                    | bytes[107])) 
                                    / 10d).ToString() + "距离:" + Convert.ToInt32((bytes[108] << 8) 
                                    | bytes[109]).ToString() + "\n尺寸:" + Convert.ToInt32((bytes[110] << 8) 
                                    | bytes[111]).ToString() + "检测状态" + (bytes[37] >> 2 & 1).ToString() + "\n"));
                        // The on-screen list gets a line only while at least one zone bit is set.
                        if (alarm)
                        {
                            this.MainVM.LogLines.Add(logLine);
                            this.ListBoxEnd();
                        }
                        // The text log gets this line on every frame. It adds the time and the
                        // AUX1 and OSSD bits, which the earlier record does not contain.
                        IXRALIN.ViewModel.Common.ReadAndWritetxt.Instance.Info(logLine);
                        // Each output bit chooses between two brushes for its path: LightGreen
                        // when set and LightGray when clear.
                        if ((bytes[15] & 1) == 1)
                        {
                            this.path1.Foreground = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.path1.Foreground = IXRALIN.资源.LS01Color.LightGray;
                        }
                        if ((bytes[15] >> 1 & 1) == 1)
                        {
                            this.path3.Foreground = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.path3.Foreground = IXRALIN.资源.LS01Color.LightGray;
                        }
                        if ((bytes[15] >> 2 & 1) == 1)
                        {
                            this.path5.Foreground = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.path5.Foreground = IXRALIN.资源.LS01Color.LightGray;
                        }
                        if ((bytes[15] >> 3 & 1) == 1)
                        {
                            this.path7.Foreground = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.path7.Foreground = IXRALIN.资源.LS01Color.LightGray;
                        }
                        // These zone colours work the other way from the Refresh backgrounds. Here
                        // a set bit gives RED and a clear bit gives LightGreen, while Refresh
                        // paints a set bit light green and a clear bit white.
                        if ((bytes[37] & 1)==0)
                        {
                            this.MainVM.DangerousAreaStatus = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.MainVM.DangerousAreaStatus =IXRALIN.资源.LS01Color.RED;
                        }
                        if ((bytes[37] >> 1 & 1) == 0)
                        {
                            this.MainVM.AlertZoneStatus = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.MainVM.AlertZoneStatus = IXRALIN.资源.LS01Color.RED;
                        }    
                        if ((bytes[37] >> 2 & 1) == 0)
                        {
                            this.MainVM.AlertZoneStatus2 = IXRALIN.资源.LS01Color.LightGreen;
                        }
                        else
                        {
                            this.MainVM.AlertZoneStatus2 = IXRALIN.资源.LS01Color.RED;
                        }
                        // The raw bits are also kept as 0 or 1 integers: bit 0 goes to
                        // M2DangerStatus, and bits 1 and 2 go to the two warning statuses.
                        this.MainVM.M2DangerStatus = (bytes[37] & 1);
                        this.MainVM.M2WarningStatus = (bytes[37] >> 1 & 1);
                        this.MainVM.M3WarningStatus = (bytes[37] >> 2 & 1);
                    }));
            }
            catch (System.Exception err) {
                // The full exception text goes to the debug log and nothing is rethrown, so the
                // caller sees no exception from a bad frame.
                IXRALIN.ViewModel.Common.ReadAndWritetxt.Instance.Debug(err.ToString());
            }
        }
        
        /// <summary>
        /// Rebuilds the real-time zone grids for one frame on the UI thread. It computes the same
        /// turn count as the text record and uses its parity to decide which of two cell sets gets
        /// the frame's values and which gets zeros. Cell placement, background colours and
        /// safety-count fields then depend on LidarType and on SoftwareVersion compared against
        /// 5.1.7, 6.2.28 or 3.8.2. If Application.Current is null, the null-conditional call skips
        /// all of this.
        /// </summary>
        private void Refresh(byte[] bytes) {
            // Only NumberOfTurns % 2 is used below: 7 is odd and 300 is even. A count with bit 31
            // set is negative, and its remainder is then -1 rather than 1. The != 0 and == 0 tests
            // still treat that count as odd.
            int NumberOfTurns = (((((bytes[6] << 24) 
                        | (bytes[7] << 16)) 
                        | (bytes[8] << 8)) 
                        | bytes[9]));
            // Removal, new cells, colours and counts all happen inside one synchronous call. Each
            // frame's grid state therefore appears as a whole.
            System.Windows.Application.Current?.Dispatcher.Invoke(new System.Action(()=>{
                    // Cells added by the previous frame are taken off their grids and out of the
                    // lists before new ones are created, so each grid and list holds one frame's
                    // values.
                    for (int i = 0; i < this.textBlocks1.Count; i++)
                    {
                        // The same index i is used on all five lists, so the removal depends on
                        // every list it touches holding at least textBlocks1.Count cells. Each
                        // layout below adds five cells to every list it later removes from, so for
                        // a given product type and version the counts match.
                        RealTimeWarningRegion .Children.Remove(this.textBlocks1[i]);
                        RealTimeHazardousArea.Children.Remove(this.textBlocks2[i]);
                        RealTimeWarningRegion2.Children.Remove(this.textBlocks3[i]);
                        // Version compares component by component, so 5.1.10 counts as newer than
                        // 5.1.7. AGV and BasicsMIMO from 5.1.7 on fill no textBlocks4 and
                        // textBlocks5 cells. Older versions and other types also remove those.
                        if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV || IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.BasicsMIMO) && SoftwareVersion >= new Version("5.1.7"))
                        {
                        }
                        else
                        {
                            RealTimeWarningRegion.Children.Remove(this.textBlocks4[i]);
                            RealTimeHazardousArea.Children.Remove(this.textBlocks5[i]);
                        }
                    }
                    // All five lists are cleared. This includes textBlocks4 and textBlocks5 when
                    // their cells were not removed above, because in that layout those lists are
                    // left empty.
                    this.textBlocks1.Clear();
                    this.textBlocks2.Clear();
                    this.textBlocks3.Clear();
                    this.textBlocks4.Clear();
                    this.textBlocks5.Clear();
                    // The frame is re-read as big-endian 16-bit words, with word n built from
                    // bytes 2n and 2n+1. So words[18] is bytes 36–37, and its low byte is byte 37,
                    // the zone detection byte. An odd trailing byte is dropped.
                    ushort[] words = new ushort[bytes.Length / 2];
                    for (int index = 0; (index < words.Length); index++) {
                        // A 196-byte frame gives 98 words, indices 0 to 97. That is exactly what
                        // the AGV safety-count branch at the end needs.
                        words[index] = ((ushort)((bytes[(index * 2)] << 8) 
                                        | bytes[((index * 2) 
                                        + 1)]));
                    }
                    // More than 76 words means at least 154 bytes, enough to read words[76].
                    // Shorter frames skip the value cells but still reach the background colouring
                    // below.
                    if ((words.Length > 76))
                    {
                        double[] M2Array;
                        double[] M3Array;
                        // This first pass puts real values in on odd turn counts and zeros on even
                        // ones. The second pass below does the reverse, so each frame fills one
                        // cell set with data and the other with zeros. For NumberOfTurns 7, this
                        // pass shows the angles and distances.
                        if ((NumberOfTurns % 2 != 0)) { 
                            // Each array holds first angle, distance, last angle, distance and
                            // size. Angles are signed tenths, so word 0x0384 (900) shows as 90 and
                            // 0xFF9C as -10. words[35] to words[39] are bytes 70–79, and words[72] to
                            // words[76] are bytes 144–153.
                            M2Array = new double[] {((double)((short)words[35])) / 10, words[36], ((double)((short)words[37])) / 10, words[38], words[39]};
                            M3Array = new double[] {((double)((short)words[72])) / 10, words[73], ((double)((short)words[74])) / 10, words[75], words[76]};
                        }
                        else { 
                            // new double[5] holds zeros, so the cells for the inactive parity read
                            // 0 rather than keeping old values.
                            M2Array = new double[5];
                            M3Array = new double[5];
                        }
                        // index runs from 0 to 4, so index / 5 is always 0. The M2 cells go in row
                        // 1 and the M3 cells in row 3, in columns 1 to 5 in the order angle,
                        // distance, angle, distance, size.
                        for (int index = 0; (index < M2Array.Length); index++) {
                            TextBlock textblock1 = new TextBlock() {
                                    Text = M2Array[index].ToString(), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
                            Grid.SetRow(textblock1, (index / 5) + 1);
                            Grid.SetColumn(textblock1, (index % 5) + 1);
                            TextBlock textblock2 = new TextBlock() {
                                    Text = M3Array[index].ToString(), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
                            Grid.SetRow(textblock2, (index / 5) + 3);
                            Grid.SetColumn(textblock2, (index % 5) + 1);
                            // For AGV and BasicsMIMO from 5.1.7 on, this pass puts the M2 values
                            // into RealTimeHazardousArea and drops the M3 cell. In every other
                            // case both cells go into RealTimeWarningRegion, tracked by
                            // textBlocks1 and textBlocks4.
                            if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV || IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.BasicsMIMO))
                            {
                                if (SoftwareVersion >= new Version("5.1.7"))
                                {
                                    RealTimeHazardousArea.Children.Add(textblock1);
                                    this.textBlocks2.Add(textblock1);
                                }
                                else {
                                    RealTimeWarningRegion.Children.Add(textblock1);
                                    this.textBlocks1.Add(textblock1);
                                    RealTimeWarningRegion.Children.Add(textblock2);
                                    this.textBlocks4.Add(textblock2);
                                }
                            }
                            else {
                                RealTimeWarningRegion.Children.Add(textblock1);
                                this.textBlocks1.Add(textblock1);

                                RealTimeWarningRegion.Children.Add(textblock2);
                                this.textBlocks4.Add(textblock2);
                            }
                        }
                    }
                    // For AGV and BasicsMIMO from 5.1.7 on, bits 0, 1 and 2 of byte 37 colour
                    // RealTimeHazardousArea, RealTimeWarningRegion and RealTimeWarningRegion2 in
                    // that order: 0x03 lights the first two and leaves the third white. Both
                    // branches read words[17] or words[18] outside the length test above, so they
                    // need at least 38 bytes.
                    if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV || IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.BasicsMIMO)
                                && SoftwareVersion >= new Version("5.1.7")) {
                        if (((words[18] & 1)!=0))
                        {
                            // Every check creates a new SolidColorBrush: light green (175, 224,
                            // 175) when the bit is set, white when it is clear. The previous
                            // frame's colour is therefore always overwritten.
                            this.RealTimeHazardousArea.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                        }
                        else{    
                            this.RealTimeHazardousArea.Background = new SolidColorBrush(Colors.White);
                        }
                        if (((words[18] >> 1 & 1) != 0)) {
                            this.RealTimeWarningRegion.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                        }
                        else
                        {
                            this.RealTimeWarningRegion.Background = new SolidColorBrush(Colors.White);
                        }
                        if (((words[18] >> 2 & 1) != 0))
                        {
                            this.RealTimeWarningRegion2.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                        }
                        else {    
                            this.RealTimeWarningRegion2.Background = new SolidColorBrush(Colors.White);
                        }
                    }
                    else {
                        // Other models show byte 36 bit 0 (words[18] >> 8) on M2 and byte 34 bit 0
                        // (words[17] >> 8) on M3. On an even turn count, the ODD indicator carries
                        // the bit and EVEN is set to white. Odd counts swap the two.
                        if ((NumberOfTurns % 2 == 0)) { 
                            this.M2EVEN.Background = new SolidColorBrush(Colors.White);
                            if ((((words[18] >> 8) 
                                            & 1) 
                                            != 0)) {
                                this.M2ODD.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                            }
                            else {
                                this.M2ODD.Background = new SolidColorBrush(Colors.White);
                            }
                        }
                        else {
                            this.M2ODD.Background = new SolidColorBrush(Colors.White);
                            if ((((words[18] >> 8) 
                                            & 1) 
                                            != 0)) {
                                this.M2EVEN.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                            }
                            else {
                                this.M2EVEN.Background = new SolidColorBrush(Colors.White);
                            }
                        }
                        if ((NumberOfTurns % 2 == 0)) { 
                            this.M3EVEN.Background = new SolidColorBrush(Colors.White);
                            if ((((words[17] >> 8) 
                                            & 1) 
                                            != 0)) {
                                this.M3ODD.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                            }
                            else {
                                this.M3ODD.Background = new SolidColorBrush(Colors.White);
                            }
                        }
                        else {
                            this.M3ODD.Background = new SolidColorBrush(Colors.White);
                            if ((((words[17] >> 8) 
                                            & 1) 
                                            != 0)) {
                                this.M3EVEN.Background = new SolidColorBrush(Color.FromRgb(175, 224, 175));
                            }
                            else {
                                this.M3EVEN.Background = new SolidColorBrush(Colors.White);
                            }
                        }
                    }

                    //开始显示绘图
                    if ((words.Length > 76)) {
                        // The second pass mirrors the first with the parity flipped: values on
                        // even turn counts, zeros on odd ones. For NumberOfTurns 300, these cells
                        // show words 35–39 and 72–76, while the first pass's cells read 0.
                        double[] M2Array;
                        double[] M3Array;
                        if ((NumberOfTurns % 2 == 0)) { 
                            M2Array = new double[] {((double)((short)words[35])) / 10, words[36], ((double)((short)words[37])) / 10, words[38], words[39]};
                            M3Array = new double[] {((double)((short)words[72])) / 10, words[73], ((double)((short)words[74])) / 10, words[75], words[76]};
                        }
                        else { 
                            M2Array = new double[5];
                            M3Array = new double[5];}
                        for (int index = 0; (index < M2Array.Length); index++) {
                            TextBlock textblock1 = new TextBlock() {
                                    Text = M2Array[index].ToString(), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
                            Grid.SetRow(textblock1, (index / 5) + 1);
                            Grid.SetColumn(textblock1, (index % 5) + 1);
                            // For AGV and BasicsMIMO below 5.1.7, the M2 cell goes to
                            // RealTimeHazardousArea. From 5.1.7 on, it goes to
                            // RealTimeWarningRegion through textBlocks1, so in that layout the
                            // hazardous grid carries odd-turn values and the warning grid carries
                            // even-turn values. Other types always use RealTimeHazardousArea here.
                            if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV 
                                            || IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.BasicsMIMO)) {
                                if (SoftwareVersion < new Version("5.1.7")) {
                                    this.RealTimeHazardousArea.Children.Add(textblock1);
                                    this.textBlocks2.Add(textblock1);
                                }
                                else {
                                    this.RealTimeWarningRegion.Children.Add(textblock1);
                                    this.textBlocks1.Add(textblock1);
                                }
                            }
                            else {
                                this.RealTimeHazardousArea.Children.Add(textblock1);
                                this.textBlocks2.Add(textblock1);
                            }
                            TextBlock textblock2 = new TextBlock() {
                                    Text = M3Array[index].ToString(), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
                            Grid.SetRow(textblock2, (index / 5) + 3);
                            Grid.SetColumn(textblock2, (index % 5) + 1);
                            // For AGV and BasicsMIMO from 5.1.7 on, the M3 cell is created but
                            // added nowhere. This matches the removal loop, which skips
                            // textBlocks5 in that layout.
                            if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV 
                                            || IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.BasicsMIMO)) {
                                if ((SoftwareVersion < new Version("5.1.7"))) {
                                    this.RealTimeHazardousArea.Children.Add(textblock2);
                                    this.textBlocks5.Add(textblock2);
                                }
                            }
                            else {
                                this.RealTimeHazardousArea.Children.Add(textblock2);
                                this.textBlocks5.Add(textblock2);
                            }
                        }
                        // Words 51 to 55 are bytes 102–111, the third zone's first object. They
                        // always go to RealTimeWarningRegion2, with no parity split.
                        double[] AreaArray = new double[] {((double)((short)words[51])) / 10, words[52], ((double)((short)words[53])) / 10, words[54], words[55]};
                        // textBlocks3 is filled here for every type and version whenever the
                        // length test passes. This is why the removal loop can always remove its
                        // entries alongside textBlocks1.
                        for (int index = 0; (index < AreaArray.Length); index++) {
                            TextBlock textblock1 = new TextBlock() {
                                    Text = AreaArray[index].ToString(), VerticalAlignment = System.Windows.VerticalAlignment.Center, HorizontalAlignment = System.Windows.HorizontalAlignment.Center};
                            Grid.SetRow(textblock1, (index / 5) + 1);
                            Grid.SetColumn(textblock1, (index % 5) + 1);
                            this.textBlocks3.Add(textblock1);
                            this.RealTimeWarningRegion2.Children.Add(textblock1);
                        }
                    }
                    //设置安全计数  6.2.28之后
                    if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.FunctionalSafety
                                && (SoftwareVersion >= new Version("6.2.28"))
                                   && words.Length > 66)) {
                        // FunctionalSafety from 6.2.28 needs at least 134 bytes to reach words[66]
                        // (bytes 132–133). Even turn counts write words 63–66 to the plain
                        // properties and zero the E set; odd counts do the reverse, so one set
                        // always shows 0.
                        if ((NumberOfTurns % 2 == 0)) {
                            // Within each pair the word order is swapped: words[64] is the alert
                            // score and words[63] the hazard count. Words 66 and 65 work the same
                            // way for M3.
                            this.MainVM.M2AlertPointScore = words[64];
                            this.MainVM.M2HazardPointCount = words[63];
                            this.MainVM.M3AlertPointScore = words[66];
                            this.MainVM.M3HazardPointCount = words[65];
                            this.MainVM.M2AlertPointScoreE = 0;
                            this.MainVM.M2HazardPointCountE = 0;
                            this.MainVM.M3AlertPointScoreE = 0;
                            this.MainVM.M3HazardPointCountE = 0;
                        }
                        else {
                            this.MainVM.M2AlertPointScore = 0;
                            this.MainVM.M2HazardPointCount = 0;
                            this.MainVM.M3AlertPointScore = 0;
                            this.MainVM.M3HazardPointCount = 0;
                            this.MainVM.M2AlertPointScoreE = words[64];
                            this.MainVM.M2HazardPointCountE = words[63];
                            this.MainVM.M3AlertPointScoreE = words[66];
                            this.MainVM.M3HazardPointCountE = words[65];
                        }
                    }
                    //设置安全计数  3.8.2之后
                    if ((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.Basics
                               && (SoftwareVersion >= new Version("3.8.2")))
                               && words.Length > 64)
                    {
                        // Basics from 3.8.2 has no parity split and no E set. Words 63 and 64
                        // (bytes 126–129) go straight to the M2 properties, and this branch does
                        // not touch the M3 values.
                        this.MainVM.M2AlertPointScore = words[64];
                        this.MainVM.M2HazardPointCount = words[63];
                    }
                    //设置安全计数 AGV
                    if (((IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV
                                    || IXRALIN.Model.Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.BasicsMIMO)
                                    && (SoftwareVersion >= new Version("5.1.7"))
                                    && words.Length > 97)) {
                        // AGV and BasicsMIMO from 5.1.7 need more than 97 words, so at least 196
                        // bytes, to read words 95–97 (bytes 190–195). These bytes lie past every
                        // field the text record reads. Only three properties are set;
                        // M3HazardPointCount keeps its previous value.
                        this.MainVM.M2HazardPointCount = words[95];
                        this.MainVM.M2AlertPointScore = words[96];
                        this.MainVM.M3AlertPointScore = words[97];
                    }
                }));
        }
    }
}
