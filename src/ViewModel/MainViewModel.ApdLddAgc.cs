using System;
using System.Windows;
using IXRALIN.资源;
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using Microsoft.Win32;
using MessageBox = IXRALIN.资源.MessageBox;

namespace IXRALIN.ViewModel
{
    partial class MainViewModel:NotificationObject
    {
        //--------------Device configuration--------------APD_LDD_Compensation_Factor-----------s-----------s----3
        private bool WRITEAPD()
        {
            // LS01_SF_V2 writes only the coefficients and the fixed value, with no serials or
            // table. Every path in this branch returns, so the bare block after it runs only for
            // the other types.
            if (LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                // Ten bytes, two per value, high byte first. The count of 5 passed to Write below
                // is in two-byte words. APD_V_K goes as hundredths, so 2.5 is sent as 250 (0x00,
                // 0xFA). APD_V_B is truncated by the (int) cast.
                byte[] data = new byte[]{
                    (byte)(APD_TEMP_CALI_K>>8), (byte)APD_TEMP_CALI_K,
                     (byte)(APD_TEMP_CALI_B>>8), (byte)APD_TEMP_CALI_B,
                     (byte)(APD_V_Adjust_Mode>>8), (byte)APD_V_Adjust_Mode,
                      (byte)((int)(APD_V_K*100)>>8), (byte)((int)(APD_V_K*100)),
                      (byte)((int)APD_V_B>>8), (byte)((int)APD_V_B)
                };
                // The fixed value is sent only after the coefficient write succeeds. A failure in
                // either step returns false, and the command turns that into a warning.
                if(Communication.Write(0x9C4B,5,data))
                {
                    // Only the low 8 bits of the fixed value are sent, and the high byte is always
                    // zero. For example, 300.7 becomes 300 (0x12C), which goes out as 0x00, 0x2C.
                    byte[] fixValueBytes = new byte[] { 0x00,(byte)(int)APD_V_FixValue, };
                    if (Communication.Write(0x9C8E, 1, fixValueBytes))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }

            {

                // The header is 22 bytes: three 32-bit serials in big-endian order (12 bytes),
                // then five 16-bit words. The adjust mode is sent plus one, matching the minus one
                // applied when the LDD block is read.
                byte[] header = new byte[]{
                (byte)(APD_SN0>>24),(byte)(APD_SN0>>16),(byte)(APD_SN0>>8),(byte)(APD_SN0),
                (byte)(APD_SN1>>24),(byte)(APD_SN1>>16),(byte)(APD_SN1>>8),(byte)(APD_SN1),
                (byte)(APD_SN2>>24),(byte)(APD_SN2>>16),(byte)(APD_SN2>>8),(byte)(APD_SN2),
               (byte)(APD_TEMP_CALI_K>>8),(byte)(APD_TEMP_CALI_K),
                 (byte)(APD_TEMP_CALI_B>>8),(byte)(APD_TEMP_CALI_B),
                 (byte)((APD_V_Adjust_Mode+1)>>8),(byte)(APD_V_Adjust_Mode+1),
                  (byte)((int)(APD_V_K*100)>>8),(byte)((int)(APD_V_K*100)),
                  (byte)((int)APD_V_B>>8),(byte)((int)APD_V_B)

                };

                byte[] table = new byte[200];
                string[] lines = APDText.Split('\n');
                for (int i = 32; i < 231; i += 2)
                {
                    // The text after the first comma must be an integer, and every line from 1 to
                    // 100 must exist and contain a comma, or Convert or the indexing throws. The
                    // label before the comma is ignored. A value of 1000 (0x03E8) gives the bytes
                    // 0x03 and 0xE8.
                    table[i - 32] = (byte)(Convert.ToInt32(lines[((i - 32) / 2) + 1].Split(',')[1]) >> 8);
                    table[i - 32 + 1] = (byte)(Convert.ToInt32(lines[((i - 32) / 2) + 1].Split(',')[1]));

                }

                // The tail is four bytes: the fixed value, truncated to an int, then the switch
                // word.
                byte[] tail = new byte[] {
                (byte)((int)(APD_V_FixValue)>>8),(byte)((int)(APD_V_FixValue)),
                 (byte)(APD_V_Switch>>8),(byte)APD_V_Switch
                };


                // The buffer is 22 + 200 + 4 = 226 bytes, which is 113 words and matches the count
                // in the write below. The three copies place the parts at offsets 0, 22 and 222.
                byte[] writeBuf = new byte[header.Length + table.Length + tail.Length];
                System.Array.Copy(header, 0, writeBuf, 0, header.Length);
                System.Array.Copy(table, 0, writeBuf, header.Length, table.Length);
                System.Array.Copy(tail, 0, writeBuf, table.Length + header.Length, tail.Length);

                if (Communication.Write(0x3700, 113, writeBuf))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The command is created on first access and cached in writeAPD, so bindings always see
        /// the same instance.
        /// </summary>
        public BaseCommand WriteAPD
        {
            get
            {
                // Localized strings come from application resources. The ?. and ?? guard against a
                // resource that resolves to null.
                return writeAPD ?? (writeAPD = new BaseCommand(o =>
                {
                    if(WRITEAPD())
                    MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString()??"");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString()??"");
                }));
            }
        }
        /// <summary>
        /// Lets the user pick a calibration text file. It stores the path and raw text for
        /// WRITEAPD, and parses the first 36 lines into the APD array.
        /// </summary>
        public BaseCommand OpenAPD
        {
            get
            {
                return openAPD ?? (openAPD = new BaseCommand(o =>
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Filter = "APD偏压校准文件 (*.txt)|*.txt";
                    if (openFileDialog.ShowDialog() ?? false)            //判断是否打开文件回调
                    {
                        // APDFilePath and APDText are set before the checks below, so a file
                        // rejected by those checks still replaces them.
                        APDFilePath = openFileDialog.FileName;

                        string content = System.IO.File.ReadAllText(openFileDialog.FileName);
                        if (content == null || content == "")
                        {
                            MessageBox.Warning("打开文件错误");
                            return;
                        }
                        APDText = APDFilePath+"\n"+content+"\n";
                        string[] data = new string[36];
                        // The 36-element array is replaced by the Split result, so the file itself
                        // must have at least 36 lines, each a whole number.
                        data = content.Split('\n');
                        if (data.Length < 36)
                        {
                            MessageBox.Warning("打开文件错误");
                            return;
                        }
                        // A trailing '\r' from CRLF files is accepted, because int.TryParse
                        // allows trailing white space.
                        for (int i = 0; i < 36; i++)
                        {
                            data[i] = data[i].Replace(i + ",", "");
                            // The parsed integers go straight into APD[i]. If a line fails, the
                            // entries parsed before it stay in the array.
                            if (!int.TryParse(data[i], out this.APD[i]))
                            {
                                MessageBox.Warning("打开文件错误");
                                return;
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Derives the APD offset from VBR, Scale, APD_V_K and Temperature. For example, VBR 150,
        /// Scale 90, K 2 and Temperature 25 give 150·90/100 − 2·25 = 135 − 50 = 85.
        /// </summary>
        public BaseCommand Compute
        {
            get
            {
                return compute ?? (compute = new BaseCommand(o =>
                {
                    // The result only updates APD_V_B. It reaches the device after WriteAPD runs,
                    // truncated by the (int) cast there.
                    APD_V_B = VBR * Scale / 100 - APD_V_K * Temperature;
                }));
            }
        }

        /// <summary>
        /// Holds the 36 integers parsed by OpenAPD. LDD below is filled the same way by OpenLDD.
        /// </summary>
        int[] APD = new int[36];
        int[] LDD = new int[36];
        #region  属性
        public string APDText
        {
            get { return aPDText; }
            set
            {
                aPDText = value;
                RaisePropertyChanged("APDText");
            }
        }

        /// <summary>
        /// The three LDD serials are used only for non-SF_V2 devices. Each is built from four
        /// big-endian bytes and sent back the same way.
        /// </summary>
        public int LDD_SN0
        {
            get
            {
                return lDD_SN0;
            }

            set
            {
                lDD_SN0 = value;
                RaisePropertyChanged("LDD_SN0");
            }
        }

        public int LDD_SN1
        {
            get
            {
                return lDD_SN1;
            }

            set
            {
                lDD_SN1 = value;
                RaisePropertyChanged("LDD_SN1");
            }
        }

        public int LDD_SN2
        {
            get
            {
                return lDD_SN2;
            }

            set
            {
                lDD_SN2 = value;
                RaisePropertyChanged("LDD_SN2");
            }
        }

        /// <summary>
        /// LDD_TEMP_CALI_K and LDD_TEMP_CALI_B are raw 16-bit words read with no scaling.
        /// </summary>
        public int LDD_TEMP_CALI_K
        {
            get
            {
                return lDD_TEMP_CALI_K;
            }

            set
            {
                lDD_TEMP_CALI_K = value;
                RaisePropertyChanged("LDD_TEMP_CALI_K");
            }
        }

        public int LDD_TEMP_CALI_B
        {
            get
            {
                return lDD_TEMP_CALI_B;
            }

            set
            {
                lDD_TEMP_CALI_B = value;
                RaisePropertyChanged("LDD_TEMP_CALI_B");
            }
        }

        /// <summary>
        /// For non-SF_V2 devices this holds the device word minus one. For SF_V2 it holds the raw
        /// word.
        /// </summary>
        public int LDD_V_Adjust_Mode
        {
            get
            {
                return lDD_V_Adjust_Mode;
            }

            set
            {
                lDD_V_Adjust_Mode = value;
                RaisePropertyChanged("LDD_V_Adjust_Mode");
            }
        }

        /// <summary>
        /// The device holds this value in hundredths. A stored 250 reads as 2.5, and writing
        /// multiplies by 100 and truncates.
        /// </summary>
        public double LDD_V_K
        {
            get
            {
                return lDD_V_K;
            }

            set
            {
                lDD_V_K = value;
                RaisePropertyChanged("LDD_V_K");
            }
        }

        /// <summary>
        /// A double here, but the (int) cast drops any fraction when it is written.
        /// </summary>
        public double LDD_V_B
        {
            get
            {
                return lDD_V_B;
            }

            set
            {
                lDD_V_B = value;
                RaisePropertyChanged("LDD_V_B");
            }
        }
        /// <summary>
        /// On SF_V2 only the low byte of the first register is read, though both bytes are written.
        /// </summary>
        public double LDD_V_FixValue
        {
            get
            {
                return lDD_V_FixValue;
            }

            set
            {
                lDD_V_FixValue = value;
                RaisePropertyChanged("LDD_V_FixValue");
            }
        }

        /// <summary>
        /// On SF_V2 this is read from the low byte of the second register, and WRITELDD does not
        /// send it in that branch.
        /// </summary>
        public int LDD_V_Switch
        {
            get
            {
                return lDD_V_Switch;
            }

            set
            {
                lDD_V_Switch = value;
                RaisePropertyChanged("LDD_V_Switch");
            }
        }

        public string LDDFilePath
        {
            get
            {
                return lDDFilePath;
            }

            set
            {
                lDDFilePath = value;
                RaisePropertyChanged("LDDFilePath");
            }
        }



#endregion
        /// <summary>
        /// Fills the LDD properties from the device and returns false if a read returns null. On
        /// SF_V2 the properties from the first read are already set if the second read fails.
        /// </summary>
        private bool READLDD()
        {

            if (LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                // Five words are expected back as 10 bytes: K, B, mode, V_K in hundredths, and
                // V_B.
                byte[] bytes = Communication.Read(0x03, 0x9C91, 5);
                if(bytes == null) { return false; }
                LDD_TEMP_CALI_K = ((bytes[0] << 8) + bytes[1]);

                LDD_TEMP_CALI_B = ((bytes[2] << 8) + bytes[3]);
                LDD_V_Adjust_Mode = ((bytes[4] << 8) + bytes[5]);

                LDD_V_K = ((bytes[6] << 8) + bytes[7]) / 100.0;
                LDD_V_B = ((bytes[8] << 8) + bytes[9]);

                // Two words (4 bytes). The fixed value comes from byte 1 and the switch from byte
                // 3, so only the low byte of each register is used.
                byte[] fixAndSwitch = Communication.Read(0x03, 0x9CD4, 2);
                if (fixAndSwitch == null) { return false; }
                LDD_V_FixValue = (int)((fixAndSwitch[1]));
                LDD_V_Switch = (int)((fixAndSwitch[3]));
            }
            else
            { byte[] bytes = Communication.Read(0x03, 0x3800, 113);


                if (bytes == null)
                {
                    return false;
                }

                // The four bytes are combined big-endian: 00 01 02 03 gives 66051. A top byte of
                // 0x80 or more gives a negative int, and the write path shifts it back to the same
                // four bytes.
                LDD_SN0 = ((bytes[0] << 24) + (bytes[1] << 16) + (bytes[2] << 8) + bytes[3]);
                LDD_SN1 = ((bytes[4] << 24) + (bytes[5] << 16) + (bytes[6] << 8) + bytes[7]);
                LDD_SN2 = ((bytes[8] << 24) + (bytes[9] << 16) + (bytes[10] << 8) + bytes[11]);
                LDD_TEMP_CALI_K = ((bytes[12] << 8) + bytes[13]);

                LDD_TEMP_CALI_B = ((bytes[14] << 8) + bytes[15]);
                // The device stores the mode plus one, so a stored 1 becomes mode 0 here.
                LDD_V_Adjust_Mode = ((bytes[16] << 8) + bytes[17]) - 1;
                LDD_V_K = ((bytes[18] << 8) + bytes[19]) / 100.0;
                LDD_V_B = ((bytes[20] << 8) + bytes[21]);
                // The path line comes first so that LDDText has the same shape as text loaded by
                // OpenLDD.
                LDDText = LDDFilePath + "\n";
                LDD_V_FixValue = ((bytes[222] << 8) + bytes[223]);
                LDD_V_Switch = ((bytes[224] << 8) + bytes[225]);
                // The 100 table words are rebuilt as "label,value" lines, with labels from −10 to
                // 89. Offsets run 22, 24, …, 220, and each word is bytes i and i+1. WRITELDD
                // ignores the labels and reads only the value after the comma.
                int index = -10;
                for (int i = 22; i < 221; i += 2)
                {
                    LDDText = LDDText + index + "," + (((bytes[i] << 8) + bytes[i + 1]) + "\n");
                    index++;
                }
            }
            return true;
        }
        /// <summary>
        /// Cached like the other commands. The resource objects are passed to the message box as
        /// they are, without a string conversion.
        /// </summary>
        public BaseCommand ReadLDD
        {
            get
            {
                return readLDD ?? (readLDD = new BaseCommand(o =>
                {

                    if (READLDD())
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }
        /// <summary>
        /// Mirrors READLDD's layouts. On SF_V2 it writes five words at 0x9C91 and then the fixed
        /// value at 0x9CD4. For other types it writes one 113-word block built from the properties
        /// and LDDText.
        /// </summary>
        private bool WRITELDD()
        {
            // This check reads the lidarType field, where the other methods use the LidarType
            // property.
            if (lidarType == ProductTypeEnum.LS01_SF_V2)
            {
                byte[] data = new byte[]{
                   (byte)(LDD_TEMP_CALI_K>>8), (byte)LDD_TEMP_CALI_K,
                     (byte)(LDD_TEMP_CALI_B>>8), (byte)LDD_TEMP_CALI_B,
                     (byte)(LDD_V_Adjust_Mode>>8), (byte)LDD_V_Adjust_Mode,
                      (byte)((int)(LDD_V_K*100)>>8), (byte)((int)(LDD_V_K*100)),
                      (byte)((int)LDD_V_B>>8), (byte)((int)LDD_V_B)

                };
                if (Communication.Write(0x9C91, 5, data))
                {
                    // The fixed value is written as a full 16-bit word, unlike the APD path, which
                    // sends a zero high byte.
                    byte[] fixValueBytes = new byte[] { (byte)((int)LDD_V_FixValue >> 8), (byte)((int)LDD_V_FixValue), };
                    if (Communication.Write(0x9CD4, 1,fixValueBytes))
                    {
                        return true;
                    }
                    return false;
                }

                return false;
            }
            else
            { byte[] header = new byte[]{
                (byte)(LDD_SN0>>24),(byte)(LDD_SN0>>16),(byte)(LDD_SN0>>8),(byte)(LDD_SN0),
                (byte)(LDD_SN1>>24),(byte)(LDD_SN1>>16),(byte)(LDD_SN1>>8),(byte)(LDD_SN1),
                (byte)(LDD_SN2>>24),(byte)(LDD_SN2>>16),(byte)(LDD_SN2>>8),(byte)(LDD_SN2),
               (byte)(LDD_TEMP_CALI_K>>8),(byte)(LDD_TEMP_CALI_K),
                 (byte)(LDD_TEMP_CALI_B>>8),(byte)(LDD_TEMP_CALI_B),
                 (byte)((LDD_V_Adjust_Mode+1)>>8),(byte)(LDD_V_Adjust_Mode+1),
                  (byte)((int)(LDD_V_K*100)>>8),(byte)((int)(LDD_V_K*100)),
                  (byte)((int)LDD_V_B>>8),(byte)((int)LDD_V_B)

            };


                string[] lines = LDDText.Split('\n');
                byte[] table = new byte[200];
                for (int i = 32; i < 231; i += 2)
                {
                    table[i - 32] = (byte)(Convert.ToInt32(lines[((i - 32) / 2) + 1].Split(',')[1]) >> 8);
                    table[i - 32 + 1] = (byte)(Convert.ToInt32(lines[((i - 32) / 2) + 1].Split(',')[1]));

                }

                byte[] tail = new byte[] {
                (byte)((int)(LDD_V_FixValue)>>8), (byte)((int)(LDD_V_FixValue)),
                                  (byte)(LDD_V_Switch>>8), (byte)LDD_V_Switch
                };
                // The buffer is 226 bytes, which is 113 words, in the same order READLDD unpacks.
                byte[] writeBuf = new byte[header.Length + table.Length + tail.Length];
                System.Array.Copy(header, 0, writeBuf, 0, header.Length);
                System.Array.Copy(table, 0, writeBuf, header.Length, table.Length);
                System.Array.Copy(tail, 0, writeBuf, table.Length + header.Length, tail.Length);

                if (Communication.Write(0x3800, 113, writeBuf))
                {
                    return true;
                }
                return false;
            }
        }
        public BaseCommand WriteLDD
        {
            get
            {
                return writeLDD ?? (writeLDD = new BaseCommand(o =>
                {
                    if (WRITELDD())
                        MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                }));
            }
        }

        /// <summary>
        /// Works like OpenAPD: it sets LDDFilePath and LDDText first, then checks the first 36
        /// lines and parses them into the LDD array.
        /// </summary>
        public BaseCommand OpenLDD
        {
            get
            {
                return openLDD ?? (openLDD = new BaseCommand(o =>
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Filter = "LDD偏压校准文件 (*.txt)|*.txt";
                    if (openFileDialog.ShowDialog() ?? false)            //判断是否打开文件回调
                    {
                        LDDFilePath = openFileDialog.FileName;

                        string content = System.IO.File.ReadAllText(openFileDialog.FileName);
                        if (content == null || content == "")
                        {
                            MessageBox.Warning("打开文件错误");
                            return;
                        }
                        LDDText = LDDFilePath + "\n" + content + "\n";
                        string[] data = new string[36];
                        data = content.Split('\n');
                        if (data.Length < 36)
                        {
                            MessageBox.Warning("打开文件错误");
                            return;
                        }
                        for (int i = 0; i < 36; i++)
                        {
                            // Each line must start with its own position followed by a comma. Any
                            // copy of that prefix is removed before parsing.
                            data[i] = data[i].Replace(i + ",", "");
                            if (!int.TryParse(data[i], out this.LDD[i]))
                            {
                                MessageBox.Warning("打开文件错误");
                                return;
                            }
                        }
                    }
                }));
            }
        }

        #region 属性
        /// <summary>
        /// LDD文件
        /// </summary>
        public string LDDText
        {
            // The getter returns the same text that WRITELDD splits into lines.
            get { return lDDText; }
            set
            {
                lDDText = value;
                RaisePropertyChanged("LDDText");
            }
        }
        #endregion

        /// <summary>
        /// The device stores this mode plus one, except on SF_V2, where it is not read at all.
        /// </summary>
        public int AGC_Adjust_Mode
        {
            get
            {
                return aGC_Adjust_Mode;
            }

            set
            {
                aGC_Adjust_Mode = value;
                RaisePropertyChanged("AGC_Adjust_Mode");
            }
        }

        public int AGC_Value
        {
            get
            {
                return aGC_Value;
            }

            set
            {
                aGC_Value = value;
                RaisePropertyChanged("AGC_Value");
            }
        }

        /// <summary>
        /// AGC_V_Left and AGC_V_Right are stored in tenths: a raw 25 reads as 2.5 and is written
        /// back as 25.
        /// </summary>
        public double AGC_V_Left
        {
            get
            {
                return aGC_V_Left;
            }

            set
            {
                aGC_V_Left = value;
                RaisePropertyChanged("AGC_V_Left");
            }
        }

        public double AGC_V_Right
        {
            get
            {
                return aGC_V_Right;
            }

            set
            {
                aGC_V_Right = value;
                RaisePropertyChanged("AGC_V_Right");
            }
        }

        /// <summary>
        /// The device word is divided by 10 on read and multiplied by 10 on write, with integer
        /// arithmetic. A raw 1234 reads as 123 and is written back as 1230.
        /// </summary>
        public int AGC_MAX_LIMITE
        {
            get
            {
                return aGC_MAX_LIMITE;
            }

            set
            {
                aGC_MAX_LIMITE = value;
                RaisePropertyChanged("AGC_MAX_LIMITE");
            }
        }

        public int AGC_MIN_LIMITE
        {
            get
            {
                return aGC_MIN_LIMITE;
            }

            set
            {
                aGC_MIN_LIMITE = value;
                RaisePropertyChanged("AGC_MIN_LIMITE");
            }
        }

        public int VMAG_Adjust_Mode
        {
            get
            {
                return vMAG_Adjust_Mode;
            }

            set
            {
                vMAG_Adjust_Mode = value;
                RaisePropertyChanged("VMAG_Adjust_Mode");
            }
        }

        /// <summary>
        /// VMAG_Value and CFD_Value are stored in hundredths, with the fraction beyond two places
        /// truncated on write.
        /// </summary>
        public double VMAG_Value
        {
            get
            {
                return vMAG_Value;
            }

            set
            {
                vMAG_Value = value;
                RaisePropertyChanged("VMAG_Value");
            }
        }


        public double CFD_Value
        {
            get
            {
                return cFD_Value;
            }

            set
            {
                cFD_Value = value;
                RaisePropertyChanged("CFD_Value");
            }
        }

        /// <summary>
        /// The scaling depends on the branch. SF_V2 stores these limits divided by 10, and the read
        /// multiplies by 10. The versioned non-SF_V2 block stores them raw, and WRITEAGC checks
        /// that they are in 0–4096.
        /// </summary>
        public int Laser_BlackTest_Feedback_Limit_Lower
        {
            get
            {
                return laser_BlackTest_Feedback_Limit_Lower;
            }

            set
            {
                laser_BlackTest_Feedback_Limit_Lower = value;
                RaisePropertyChanged("Laser_BlackTest_Feedback_Limit_Lower");
            }
        }

        public int Laser_BlackTest_Feedback_Limit_Upper
        {
            get
            {
                return laser_BlackTest_Feedback_Limit_Upper;
            }

            set
            {
                laser_BlackTest_Feedback_Limit_Upper = value;
                RaisePropertyChanged("Laser_BlackTest_Feedback_Limit_Upper");
            }
        }

        public int Laser_WhiteTest_Feedback_Limit_Lower
        {
            get
            {
                return laser_WhiteTest_Feedback_Limit_Lower;
            }

            set
            {
                laser_WhiteTest_Feedback_Limit_Lower = value;
                RaisePropertyChanged("Laser_WhiteTest_Feedback_Limit_Lower");
            }
        }

        public int Laser_WhiteTest_Feedback_Limit_Upper
        {
            get
            {
                return laser_WhiteTest_Feedback_Limit_Upper;
            }

            set
            {
                laser_WhiteTest_Feedback_Limit_Upper = value;
                RaisePropertyChanged("Laser_WhiteTest_Feedback_Limit_Upper");
            }
        }

        /// <summary>
        /// The TOF limits are read and written only in the SF_V2 branch, scaled by 10 like the
        /// laser limits there.
        /// </summary>
        public int LaserSelfTest_WhiteTOFLower
        {
            get
            {
                return laserSelfTest_WhiteTOFLower;
            }

            set
            {
                laserSelfTest_WhiteTOFLower = value;
                RaisePropertyChanged("LaserSelfTest_WhiteTOFLower");
            }
        }

        public int LaserSelfTest_WhiteTOFUpper
        {
            get
            {
                return laserSelfTest_WhiteTOFUpper;
            }

            set
            {
                laserSelfTest_WhiteTOFUpper = value;
                RaisePropertyChanged("LaserSelfTest_WhiteTOFUpper");
            }
        }

        /// <summary>
        /// Filled by READAGC from eight input words when the firmware is new enough.
        /// </summary>
        public EchoIntensity EchoIntensitys
        {
            get
            {
                return   echoIntensitys;
            }

            set
            {
                echoIntensitys = value;
                RaisePropertyChanged("EchoIntensitys");
            }
        }

        /// <summary>
        /// Returns true when the firmware is at least the threshold for its type: FunctionalSafety
        /// 6.2.31, AGV 5.1.8, LS01_DOTOA 3.8.2. Any other type returns false. It uses
        /// Lidar.LidarType and SoftwareVersion, and the result selects the 14-word or 9-word AGC
        /// block.
        /// </summary>
        public bool IsVersion()
        {
            if ((Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.FunctionalSafety && (SoftwareVersion.CompareTo(new Version("6.2.31")) >= 0))
                   || ((Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV && SoftwareVersion.CompareTo(new Version("5.1.8")) >= 0)) || ((Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.LS01_DOTOA && SoftwareVersion.CompareTo(new Version("3.8.2")) >= 0)))

            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the AGC settings and returns false on a null read or an unexpected echo length.
        /// Properties already assigned stay updated even when a later step returns false.
        /// </summary>
        private bool READAGC()
        {
            if (LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                // Six words are read as 12 bytes. Each upper limit comes before its lower limit,
                // and each is multiplied by 10, so a raw 100 becomes 1000.
                byte[] bytes = Communication.Read(0x03, 0x9CDA, 6);
                if (bytes == null)
                {
                    return false;
                }


                Laser_BlackTest_Feedback_Limit_Upper = ((bytes[0] << 8) + (bytes[1])) * 10;
                Laser_BlackTest_Feedback_Limit_Lower = ((bytes[2] << 8) + (bytes[3])) * 10;
                Laser_WhiteTest_Feedback_Limit_Upper = ((bytes[4] << 8) + (bytes[5])) * 10;
                Laser_WhiteTest_Feedback_Limit_Lower = ((bytes[6] << 8) + (bytes[7])) * 10;
                LaserSelfTest_WhiteTOFUpper = ((bytes[8] << 8) + (bytes[9])) * 10;
                LaserSelfTest_WhiteTOFLower = ((bytes[10] << 8) + (bytes[11])) * 10;


                return true;
            }
            {
                // Reached only for non-SF_V2 types, because the branch above always returns. Both
                // block sizes start at 0x3900.
                byte[] bytes;
                if (IsVersion())
                {
                    bytes = Communication.Read(0x03, 0x3900, 14);
                }
                else
                {
                    bytes = Communication.Read(0x03, 0x3900, 9);
                }
                if (bytes == null)
                {
                    return false;
                }
                // These fields need 18 bytes (9 words), which both read sizes provide. A stored
                // mode of 1 becomes 0, and a raw 25 for V_Left becomes 2.5.
                AGC_Adjust_Mode = ((bytes[0] << 8) + (bytes[1])) - 1;
                AGC_V_Left = ((bytes[2] << 8) + (bytes[3])) / 10.0;
                AGC_V_Right = ((bytes[4] << 8) + (bytes[5])) / 10.0;
                AGC_MAX_LIMITE = ((bytes[6] << 8) + (bytes[7])) / 10;
                AGC_MIN_LIMITE = ((bytes[8] << 8) + (bytes[9])) / 10;
                AGC_Value = ((bytes[10] << 8) + (bytes[11]));

                VMAG_Adjust_Mode = ((bytes[12] << 8) + (bytes[13])) - 1;

                VMAG_Value = ((bytes[14] << 8) + (bytes[15])) / 100.0;




                CFD_Value = ((bytes[16] << 8) + (bytes[17])) / 100.0;
                // In the 14-word block, bytes 18–19 are skipped (WRITEAGC sends zeros there).
                // Bytes 20–27 hold the raw laser limits, with each lower limit before its upper.
                if (IsVersion())
                {
                    Laser_BlackTest_Feedback_Limit_Lower = ((bytes[20]) << 8) + (bytes[21]);
                    Laser_BlackTest_Feedback_Limit_Upper = ((bytes[22]) << 8) + (bytes[23]);
                    Laser_WhiteTest_Feedback_Limit_Lower = ((bytes[24]) << 8) + (bytes[25]);
                    Laser_WhiteTest_Feedback_Limit_Upper = ((bytes[26]) << 8) + (bytes[27]);
                }

                // These thresholds are each at or above the matching IsVersion threshold. So
                // whenever the echo values are read, the 14-word block was read too.
                if (((Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.LS01_DOTOA) && (SoftwareVersion.CompareTo(new Version("3.9.12")) >= 0))
                 || ((Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV) && (SoftwareVersion.CompareTo(new Version("5.2.11")) >= 0)) || ((Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.FunctionalSafety) && (SoftwareVersion.CompareTo(new Version("6.3.3")) >= 0)))
                {
                    // The echo intensities are read with 0x04 as the first argument instead of
                    // 0x03, from an address chosen by lidar type. The else branch is taken only
                    // for FunctionalSafety, because the condition above admits only three types.
                    byte[] echoBytes; if (Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.LS01_DOTOA)
                    {
                        echoBytes = Communication.Read(0x04, 0x453E, 8);
                    }
                    else if (Lidar.LidarType == IXRALIN.ViewModel.Common.ProductTypeEnum.AGV)
                    {
                        echoBytes = Communication.Read(0x04, 0x455F, 8);
                    }
                    else
                    {
                        echoBytes = Communication.Read(0x04, 0x454A, 8);
                    }
                    if (echoBytes == null) { return false; }

                    // Eight words should give 16 bytes and 8 values. Any other length, such as 15
                    // bytes giving 7, returns false without updating EchoIntensitys.
                    int[] echoIntensity = new int[echoBytes.Length / 2];
                    if (echoIntensity.Length != 8) { return false; }
                    for (int i = 0; i < echoIntensity.Length; i++)
                    {
                        echoIntensity[i] = (((echoBytes[i * 2] << 8) + (echoBytes[i * 2 + 1])));

                    }
                    EchoIntensitys.Set(echoIntensity);


                }

                return true;
            }
        }
        public BaseCommand ReadAGC
        {
            get
            {
                return readAGC ?? (readAGC = new BaseCommand(o =>
                {
                    if (READAGC())
                        MessageBox.Success(Application.Current.FindResource("ReadOK"));
                    else
                        MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                }));
            }
        }
        /// <summary>
        /// Packs the AGC settings in the same layouts READAGC unpacks, and returns false if the
        /// write or the range check fails.
        /// </summary>
        private bool WRITEAGC()
        {
            if (LidarType == ProductTypeEnum.LS01_SF_V2)
            {
                // Each limit is divided by 10 with integer division before packing, so 1234 is
                // sent as 123. This branch has no range check.
                byte[] data = new byte[]{
                      (byte)(Laser_BlackTest_Feedback_Limit_Upper/10>>8), (byte)((Laser_BlackTest_Feedback_Limit_Upper/10)),
                     (byte)(Laser_BlackTest_Feedback_Limit_Lower/10>>8), (byte)((Laser_BlackTest_Feedback_Limit_Lower/10)),
                     (byte)(Laser_WhiteTest_Feedback_Limit_Upper/10>>8), (byte)((Laser_WhiteTest_Feedback_Limit_Upper/10)),
                      (byte)(Laser_WhiteTest_Feedback_Limit_Lower/10>>8), (byte)((Laser_WhiteTest_Feedback_Limit_Lower/10)),
                      (byte)(LaserSelfTest_WhiteTOFUpper/10>>8), (byte)((LaserSelfTest_WhiteTOFUpper/10)),
                      (byte)(LaserSelfTest_WhiteTOFLower/10>>8), (byte)((LaserSelfTest_WhiteTOFLower/10)),
                };
                if (Communication.Write(0x9CDA, 6, data))
                {
                    return true;
                }
                return false;
            }
            else
            {
                byte[] data;
                if (IsVersion())
                {
                    // Both ends are inclusive. 4096 (0x1000) is accepted and fits in the two bytes
                    // sent.
                    if (Laser_BlackTest_Feedback_Limit_Lower>4096||Laser_BlackTest_Feedback_Limit_Lower<0
                        || Laser_BlackTest_Feedback_Limit_Upper > 4096 || Laser_BlackTest_Feedback_Limit_Upper < 0
                        || Laser_WhiteTest_Feedback_Limit_Lower > 4096 || Laser_WhiteTest_Feedback_Limit_Lower < 0
                        || Laser_WhiteTest_Feedback_Limit_Upper > 4096 || Laser_WhiteTest_Feedback_Limit_Upper < 0
                        )
                    {
                        MessageBox.Warning("激光测距回波的范围为0-4096");
                        return false;
                    }
                    // The buffer is 28 bytes, which is 14 words. The order matches READAGC: modes
                    // plus one, tenths for V_Left and V_Right, ×10 for the limits, hundredths for
                    // VMAG and CFD, two zero bytes, then the raw laser limits.
                    data = new byte[]{
            (byte)((AGC_Adjust_Mode+1)>>8), (byte)((AGC_Adjust_Mode+1)),
            (byte)((int)(AGC_V_Left*10)>>8), (byte)((int)(AGC_V_Left*10)),
            (byte)((int)(AGC_V_Right*10)>>8), (byte)((int)(AGC_V_Right*10)),
            (byte)((AGC_MAX_LIMITE*10)>>8), (byte)((AGC_MAX_LIMITE*10)),
            (byte)((AGC_MIN_LIMITE*10)>>8), (byte)((AGC_MIN_LIMITE*10)),
            (byte)((AGC_Value)>>8), (byte)((AGC_Value)),
            (byte)((VMAG_Adjust_Mode+1)>>8), (byte)((VMAG_Adjust_Mode+1)),
            (byte)((int)(VMAG_Value*100)>>8), (byte)((int)(VMAG_Value*100)),
            (byte)((int)(CFD_Value*100)>>8), (byte)((int)(CFD_Value*100)),
             0X00,0X00,
             (byte)((Laser_BlackTest_Feedback_Limit_Lower)>>8), (byte)(Laser_BlackTest_Feedback_Limit_Lower),
             (byte)((Laser_BlackTest_Feedback_Limit_Upper)>>8), (byte)(Laser_BlackTest_Feedback_Limit_Upper),
             (byte)((Laser_WhiteTest_Feedback_Limit_Lower)>>8), (byte)(Laser_WhiteTest_Feedback_Limit_Lower),
             (byte)((Laser_WhiteTest_Feedback_Limit_Upper)>>8), (byte)(Laser_WhiteTest_Feedback_Limit_Upper),
        };
                    if (Communication.Write(0x3900, 14, data))
                    {
                        return true;
                    }
                    else { return false; }
                }
                else
                {
                    // The 18-byte, 9-word form is the same as the first part of the 14-word block,
                    // without the laser limits.
                    data = new byte[]{
            (byte)((AGC_Adjust_Mode+1)>>8), (byte)((AGC_Adjust_Mode+1)),
            (byte)((int)(AGC_V_Left*10)>>8), (byte)((int)(AGC_V_Left*10)),
            (byte)((int)(AGC_V_Right*10)>>8), (byte)((int)(AGC_V_Right*10)),
            (byte)((AGC_MAX_LIMITE*10)>>8), (byte)((AGC_MAX_LIMITE*10)),
            (byte)((AGC_MIN_LIMITE*10)>>8), (byte)((AGC_MIN_LIMITE*10)),
            (byte)((AGC_Value)>>8), (byte)((AGC_Value)),
            (byte)((VMAG_Adjust_Mode+1)>>8), (byte)((VMAG_Adjust_Mode+1)),
            (byte)((int)(VMAG_Value*100)>>8), (byte)((int)(VMAG_Value*100)),
            (byte)((int)(CFD_Value*100)>>8), (byte)((int)(CFD_Value*100))

        };

                    if (Communication.Write(0x3900, 9, data))
                    {
                        return true;
                    }
                    else { return false; }
                }
            }
        }
        public BaseCommand WriteAGC
        {
            get
            {
                return writeAGC ?? (writeAGC = new BaseCommand(o =>
                {
                    if (WRITEAGC())
                        MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                    else
                        MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                }));
            }
        }

        /// <summary>
        /// Writes one word whose low byte encodes TestMode: 0→0xCF, 1→0xD0, 2→0xD1, 3→0xD2, 4→0xD3,
        /// 5→0xD4. The high byte is always zero. Only communication types 0 and 2 do anything, and
        /// any other type shows no message.
        /// </summary>
        public BaseCommand ModeSetting
        {
            get
            {
                return modeSetting ?? (modeSetting = new BaseCommand(o =>
                {
                    if (GetCommunicationTypeFunc.Invoke() == 0)
                    {
                        byte[] data = new byte[2];
                        // A TestMode outside 0–5 matches no case, so data[1] keeps its default
                        // zero and that value is still written.
                        switch (TestMode)
                        {
                            case 0: data[1] = 0xCF; break;
                            case 1: data[1] = 0xD0; break;
                            case 2: data[1] = 0xD1; break;
                            case 3:
                                data[1] = 0xD2;
                                // On SF_V2, mode 3 sends 0xD1, the same code as mode 2, and the
                                // word goes to 0x9C44 instead of 0x3E00.
                                if (LidarType == ProductTypeEnum.LS01_SF_V2) { data[1] = 0xD1; }
                                    break;
                            case 4: data[1] = 0xD3; break;
                            case 5: data[1] = 0xD4; break;
                        }
                        ushort address = 0x3E00;
                        if (LidarType == ProductTypeEnum.LS01_SF_V2)
                        {
                            address = 0x9C44;
                        }
                        if (Communication.Write(address, 1, data))
                        {
                            MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                        }
                        else
                            MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                    }
                    else if (GetCommunicationTypeFunc.Invoke() == 2)//CAN通讯用CAN工具
                    {
                        // The CAN path uses the plain mapping and address 0x3E00, with no SF_V2
                        // special case. For example, TestMode 4 sends 0x00, 0xD3.
                        byte[] data = new byte[2];
                        data[0] = 0x00;
                        switch (TestMode)
                        {
                            case 0: data[1] = 0xCF; break;
                            case 1: data[1] = 0xD0; break;
                            case 2: data[1] = 0xD1; break;
                            case 3: data[1] = 0xD2; break;
                            case 4: data[1] = 0xD3; break;
                            case 5: data[1] = 0xD4; break;
                        }
                        if (Communication.Write(0x3E00, 1, data))
                        {
                            MessageBox.Success((System.Windows.Application.Current.FindResource("WriteDataSuccessfully"))?.ToString() ?? "");
                        }
                        else
                        {
                            MessageBox.Warning((System.Windows.Application.Current.FindResource("DataWriteFailure"))?.ToString() ?? "");
                        }


                    }
                }));
            }
        }



        int testMode = 0;

        /// <summary>
        /// ModeSetting reads this value. The setter does not limit it to the six mapped codes.
        /// </summary>
        public int TestMode
        {
            get { return testMode; }
            set
            {
                testMode = value;
                RaisePropertyChanged("TestMode");
            }
        }

    }
}
