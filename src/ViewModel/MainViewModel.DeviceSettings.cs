/*
 * Holds the device-settings part of the main view model: bindable properties that raise change
 * notifications, commands built on first use, and the routines that move settings between the UI,
 * local files and the device. Device traffic takes one of two routes, chosen by
 * GetCommunicationTypeFunc. When it returns 0, hand-built frames are checksummed with CRC.CRC16
 * and sent through HID.Instance; otherwise Communication reads and writes register blocks. Replies
 * are sliced into data bytes and decoded into shared objects such as TCPModel and the four
 * SelfDiagnosisData instances, which must exist before those routines run. WriteTCPSet and Send
 * confirm a write by reading the same registers back and comparing; MainLoaded restores model,
 * units and language from the config file, and the calibration commands save and load a 44-field
 * comma-separated text file.
 */
using IXRALIN.Data;
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBox = IXRALIN.资源.MessageBox;

namespace IXRALIN.ViewModel
{
    internal partial class MainViewModel : NotificationObject
    {

        public Visibility HighTempertureIndictorParameterVisibility
        {
            get { return highTempertureIndictorParameterVisibility; }
            set
            {
                highTempertureIndictorParameterVisibility = value;
                RaisePropertyChanged("HighTempertureIndictorParameterVisibility");
            }
        }


        public Visibility HighTempertureAlarmParameterVisibility
        {
            get { return highTempertureAlarmParameterVisibility; }
            set
            {
                highTempertureAlarmParameterVisibility = value;
                RaisePropertyChanged("HighTempertureAlarmParameterVisibility");
            }
        }


        public Visibility LowTempertureIndictorParameterVisibility
        {
            get { return lowTempertureIndictorParameterVisibility; }
            set
            {
                lowTempertureIndictorParameterVisibility = value;
                RaisePropertyChanged("LowTempertureIndictorParameterVisibility");
            }
        }


        public Visibility LowTempertureAlarmParameterVisibility
        {
            get { return lowTempertureAlarmParameterVisibility; }
            set
            {
                lowTempertureAlarmParameterVisibility = value;
                RaisePropertyChanged("LowTempertureAlarmParameterVisibility");
            }
        }


        /// <summary>
        /// A setter call here notifies the UI of a new object, but ReadSelfDiagnosis changes
        /// members of the existing object and does not go through the setter.
        /// </summary>
        public SelfDiagnosisData SelfDiagnosisDataBlack1
        {
            get { return selfDiagnosisDataBlack1; }
            set
            {
                selfDiagnosisDataBlack1 = value;
                RaisePropertyChanged("SelfDiagnosisDataBlack1");
            }
        }


        public SelfDiagnosisData SelfDiagnosisDataBlack2
        {
            get { return selfDiagnosisDataBlack2; }
            set
            {
                selfDiagnosisDataBlack2 = value;
                RaisePropertyChanged("SelfDiagnosisDataBlack2");
            }
        }


        public SelfDiagnosisData SelfDiagnosisDataWhite1
        {
            get { return selfDiagnosisDataWhite1; }
            set
            {
                selfDiagnosisDataWhite1 = value;
                RaisePropertyChanged("SelfDiagnosisDataWhite1");
            }
        }


        public SelfDiagnosisData SelfDiagnosisDataWhite2
        {
            get { return selfDiagnosisDataWhite2; }
            set
            {
                selfDiagnosisDataWhite2 = value;
                RaisePropertyChanged("SelfDiagnosisDataWhite2");
            }
        }

        /// <summary>
        /// Reads 24 registers starting at 0x75DF and decodes them into the four SelfDiagnosisData
        /// objects, six words each, in the order Black1, Black2, White1, White2. Within each group,
        /// word 0 is TOF_Stat, words 1–2 are TOF_Result, word 3 is PW_Stat and words 4–5 are
        /// PW_Result. Nothing changes when Communication.Read returns null. Values are written into
        /// the objects the four properties already hold, so all four must be set before this runs.
        /// </summary>
        public void ReadSelfDiagnosis()
        {
            byte[] bytes = Communication.Read(0x04, 0x75DF, 24);
            if (bytes != null)
            {
                // Each pair of bytes becomes one 16-bit word, high byte first: bytes 0x12, 0x34
                // give 0x1234 = 4660. For 24 registers the reply is expected to carry 48 bytes,
                // giving the 24 words indexed below.
                int[] results = new int[bytes.Length / 2];
                for (int i = 0; i < results.Length; i++)
                {
                    results[i] = bytes[i * 2] << 8 | bytes[i * 2 + 1];
                }
                SelfDiagnosisDataBlack1.TOF_Stat = results[0];
                // A 32-bit result spans two words, the first being the high half: words 0x0001 and
                // 0x0002 give 0x00010002 = 65538.
                SelfDiagnosisDataBlack1.TOF_Result = results[1] << 16 | results[2];
                SelfDiagnosisDataBlack1.PW_Stat = results[3];
                SelfDiagnosisDataBlack1.PW_Result = results[4] << 16 | results[5];

                SelfDiagnosisDataBlack2.TOF_Stat = results[6];
                SelfDiagnosisDataBlack2.TOF_Result = results[7] << 16 | results[8];
                SelfDiagnosisDataBlack2.PW_Stat = results[9];
                SelfDiagnosisDataBlack2.PW_Result = results[10] << 16 | results[11];

                SelfDiagnosisDataWhite1.TOF_Stat = results[12];
                SelfDiagnosisDataWhite1.TOF_Result = results[13] << 16 | results[14];
                SelfDiagnosisDataWhite1.PW_Stat = results[15];
                SelfDiagnosisDataWhite1.PW_Result = results[16] << 16 | results[17];

                SelfDiagnosisDataWhite2.TOF_Stat = results[18];
                SelfDiagnosisDataWhite2.TOF_Result = results[19] << 16 | results[20];
                SelfDiagnosisDataWhite2.PW_Stat = results[21];
                SelfDiagnosisDataWhite2.PW_Result = results[22] << 16 | results[23];
            }
        }

        private Visibility standardModeVisibility;

        public Visibility StandardModeVisibility
        {
            get { return standardModeVisibility; }
            set
            {
                standardModeVisibility = value;
                RaisePropertyChanged("StandardModeVisibility");
            }
        }


        private string passWord;

        public string PassWord
        {
            get { return passWord; }
            set
            {
                passWord = value;
                RaisePropertyChanged("PassWord");
            }
        }

        private int cascadeInput;

        public int CascadeInput
        {
            get { return cascadeInput; }
            set
            {
                cascadeInput = value;
                RaisePropertyChanged("CascadeInput");
            }
        }

        private int theNumberOfPointsOnTheObject;

        public int TheNumberOfPointsOnTheObject
        {
            get { return theNumberOfPointsOnTheObject; }
            set
            {
                theNumberOfPointsOnTheObject = value;
                RaisePropertyChanged("TheNumberOfPointsOnTheObject");
            }
        }

        private int applicationType;

        public int ApplicationType
        {
            get { return applicationType; }
            set
            {
                applicationType = value;
                RaisePropertyChanged("ApplicationType");
            }
        }

        private int applicationAlgorithmType;

        public int ApplicationAlgorithmType
        {
            get { return applicationAlgorithmType; }
            set
            {
                applicationAlgorithmType = value;
                RaisePropertyChanged("ApplicationAlgorithmType");
            }
        }

        private int aux1;

        public int Aux1
        {
            get { return aux1; }
            set
            {
                aux1 = value;
                RaisePropertyChanged("Aux1");
            }
        }

        private int runningMode;

        public int RunningMode
        {
            get { return runningMode; }
            set
            {
                runningMode = value;
                RaisePropertyChanged("RunningMode");
            }
        }

        private int outputIndicationType;

        public int OutputIndicationType
        {
            get { return outputIndicationType; }
            set
            {
                outputIndicationType = value;
                RaisePropertyChanged("OutputIndicationType");
            }
        }

        private string objectSizeLimit1;

        public string ObjectSizeLimit1
        {
            get { return objectSizeLimit1; }
            set
            {
                objectSizeLimit1 = value;
                RaisePropertyChanged("ObjectSizeLimit1");
            }
        }

        private int objectDetectionPointLimit;

        public int ObjectDetectionPointLimit
        {
            get { return objectDetectionPointLimit; }
            set
            {
                objectDetectionPointLimit = value;
                RaisePropertyChanged("ObjectDetectionPointLimit");
            }
        }

        private int inobjectDetectionPointLimit;

        public int InObjectDetectionPointLimit
        {
            get { return inobjectDetectionPointLimit; }
            set
            {
                inobjectDetectionPointLimit = value;
                RaisePropertyChanged("InObjectDetectionPointLimit");
            }
        }

        private int outobjectDetectionPointLimit;

        public int OutObjectDetectionPointLimit
        {
            get { return outobjectDetectionPointLimit; }
            set
            {
                outobjectDetectionPointLimit = value;
                RaisePropertyChanged("OutObjectDetectionPointLimit");
            }
        }


        private string objectSizeLimit2;

        public string ObjectSizeLimit2
        {
            get { return objectSizeLimit2; }
            set
            {
                objectSizeLimit2 = value;
                RaisePropertyChanged("ObjectSizeLimit2");
            }
        }

        private string detectionOfBlindZoneDistanceLimits;

        public string DetectionOfBlindZoneDistanceLimits
        {
            get { return detectionOfBlindZoneDistanceLimits; }
            set
            {
                detectionOfBlindZoneDistanceLimits = value;
                RaisePropertyChanged("DetectionOfBlindZoneDistanceLimits");
            }
        }

        private string initialAngle;

        public string InitialAngle
        {
            get { return initialAngle; }
            set
            {
                initialAngle = value;
                RaisePropertyChanged("InitialAngle");
            }
        }

        private string terminationAngle;

        public string TerminationAngle
        {
            get { return terminationAngle; }
            set
            {
                terminationAngle = value;
                RaisePropertyChanged("TerminationAngle");
            }
        }

        private string pointResolution;

        public string PointResolution
        {
            get { return pointResolution; }
            set
            {
                pointResolution = value;
                RaisePropertyChanged("PointResolution");
            }
        }


        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        private BaseCommand mainLoaded;

        public BaseCommand MainLoaded
        {
            get
            {
                if (mainLoaded == null)
                {
                    // The command is created on the first read of the property and cached in the
                    // field, so every binding shares one instance; each command getter in this
                    // file follows the same pattern.
                    mainLoaded = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                // The start-up defaults first, so the config file overrides them.
                                Initialize(null);
                                // With no config file the else branch uses a fresh model with
                                // feet-per-minute units and leaves CurrentCultureInfo as
                                // Initialize set it.
                                if (File.Exists(AppConfigManager.AppConfigFilePath))
                                {
                                    // The deserializer receives the current instance and its
                                    // result replaces IDAlgorithmModel.Instance; everything below
                                    // reads the replaced object.
                                    IDAlgorithmModel.Instance =
                                        AppConfigManager.DeSerializeObject(IDAlgorithmModel.Instance);

                                    SendRadioMeasureInterval = IDAlgorithmModel.Instance.Interval;
                                    // Intervals under 100 are reset to 1000: a stored 50 becomes
                                    // 1000, while 100 or 250 are kept as loaded.
                                    if (SendRadioMeasureInterval < 100)
                                    {
                                        SendRadioMeasureInterval = 1000;
                                    }

                                    // Units saved as the Chinese literal text are swapped for the
                                    // matching resource string of the running language, so the UI
                                    // shows the localized label; any other stored value is kept as
                                    // it is.
                                    if (IDAlgorithmModel.Instance.Unit == "米/秒")
                                        IDAlgorithmModel.Instance.Unit = Application.Current.FindResource("MeterSecond").ToString();
                                    else if (IDAlgorithmModel.Instance.Unit == "英尺/分钟")
                                        IDAlgorithmModel.Instance.Unit = Application.Current.FindResource("FeetMinute").ToString();
                                    else if (IDAlgorithmModel.Instance.Unit == "米/分钟")
                                        IDAlgorithmModel.Instance.Unit = Application.Current.FindResource("m_min").ToString();

                                    // The language comes from a plain-text marker in the raw
                                    // config file, not from the deserialized model. Only the exact
                                    // Chinese marker selects zh-CN; any file without it selects
                                    // en-US. The Chinese and English commands rewrite this marker.
                                    Languageable =
                                        File.ReadAllText(AppConfigManager.AppConfigFilePath).Contains(
                                            "语言设置:中文;");
                                    CurrentCultureInfo = Languageable ? "zh-CN" : "en-US";
                                }
                                else
                                {
                                    IDAlgorithmModel.Instance = new IDAlgorithmModel()
                                    {
                                        Unit = Application.Current.FindResource("FeetMinute").ToString()
                                    };
                                }


                                // The plugin settings load separately, and any exception is only
                                // written to the debug output, so a bad plugin file does not stop
                                // start-up; PassiveDecodingTCPModel then keeps its previous value.
                                try
                                {
                                    NetSpeedPluginSettings.Instance = IXRALIN.Data.NetSpeedPluginSettings.DeSerializeObject(NetSpeedPluginSettings.Instance);


                                    // Picks the first TCP model flagged IsSelected; with none
                                    // selected, or an empty list, a new TCPModel is used, so this
                                    // line does not set the property to null.
                                    PassiveDecodingTCPModel = NetSpeedPluginSettings.Instance.TCPModels.FirstOrDefault(v => v.IsSelected) ?? new TCPModel();
                                }
                                catch (Exception e)
                                {
                                    Debug.WriteLine(e);
                                }

                            }
                            )
                        );
                }

                return mainLoaded;
            }
        }


        private BaseCommand chinese;

        public BaseCommand Chinese
        {
            get
            {
                if (chinese == null)
                {
                    chinese = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                // The marker is swapped by text replacement over the whole file,
                                // which is then rewritten. If the file is missing, nothing is
                                // saved and only the running culture changes. If the file holds
                                // neither marker, the next MainLoaded still finds no Chinese
                                // marker and starts in English.
                                if (File.Exists(AppConfigManager.AppConfigFilePath))
                                {
                                    File.WriteAllText(AppConfigManager.AppConfigFilePath,
                                        File.ReadAllText(AppConfigManager.AppConfigFilePath)
                                            .Replace("语言设置:英文;", "语言设置:中文;"));
                                }
                                CurrentCultureInfo = "zh-CN";
                            }
                        )
                    );
                }

                return chinese;
            }
        }


        private BaseCommand english;

        public BaseCommand English
        {
            get
            {
                if (english == null)
                {
                    english = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                // Mirrors Chinese: turns the Chinese marker into the English one,
                                // so the Contains check in MainLoaded fails on the next start and
                                // en-US is chosen; the running culture switches at once either
                                // way.
                                if (File.Exists(AppConfigManager.AppConfigFilePath))
                                {
                                    File.WriteAllText(AppConfigManager.AppConfigFilePath,
                                        File.ReadAllText(AppConfigManager.AppConfigFilePath)
                                            .Replace("语言设置:中文;", "语言设置:英文;"));
                                }

                                CurrentCultureInfo = "en-US";
                            }
                        )
                    );
                }

                return english;
            }
        }


        /// <summary>
        /// ReadTCPSet and WriteTCPSet work on the object held here: reads overwrite its members in
        /// place and writes serialize them, so it must be set before either command runs.
        /// </summary>
        public TCPModel TCPModel
        {
            get { return tCPModel; }
            set
            {
                tCPModel = value;
                RaisePropertyChanged("TCPModel");
            }
        }


        private byte[] TCPSettingSerialization()
        {
            Byte[] bytes = new byte[16];

            bytes[0] = (byte)(TCPModel.IPMode >> 8);
            bytes[1] = (byte)(TCPModel.IPMode);

            // Each dotted part becomes one byte through Convert.ToByte, so each part must be
            // decimal text from 0 to 255; WriteTCPSet calls TCPSettingCheck before this.
            String[] parts = TCPModel.IPAddress.Split('.');

            for (int i = 2; i < 2 + parts.Length; i++)
            {
                bytes[i] = Convert.ToByte(parts[i - 2]);
            }

            parts = TCPModel.SubnetMask.Split('.');
            for (int i = 6; i < 6 + parts.Length; i++)
            {
                bytes[i] = Convert.ToByte(parts[i - 6]);
            }

            parts = TCPModel.Gateway.Split('.');
            for (int i = 10; i < 10 + parts.Length; i++)
            {
                bytes[i] = Convert.ToByte(parts[i - 10]);
            }

            // Only the low 16 bits of the port are kept: 502 is 0x01F6, giving bytes 0x01 and
            // 0xF6.
            bytes[14] = (byte)(TCPModel.TCPPort >> 8);
            bytes[15] = (byte)(TCPModel.TCPPort);

            return bytes;
        }

        /// <summary>
        /// Decodes the 22-byte block read from register 15376 (0x3C10), which is 11 registers.
        /// Bytes 0–5 are the MAC address; bytes 6–21 follow the 16-byte layout
        /// TCPSettingSerialization writes, which starts at 0x3C13, three registers later. The MAC
        /// is therefore read here but is not part of a write. Results go straight into TCPModel's
        /// members.
        /// </summary>
        private void TCPSettingDeserialization(byte[] bytes)
        {
            String text = "";
            // The MAC becomes six uppercase two-digit hex bytes joined by colons: 00 1A 2B 3C 4D
            // 5E gives 00:1A:2B:3C:4D:5E, with no colon after the last byte.
            for (int i = 0; i < 6; i++)
            {
                if (i == 5)
                {
                    text = text + bytes[i].ToString("X2");

                }
                else
                {
                    text = text + bytes[i].ToString("X2") + ":";
                }
            }

            TCPModel.MACAddress = text;

            text = "";

            // The IP mode here, and the port at bytes 20–21, are rebuilt high byte first: 0x01,
            // 0xF6 gives 502.
            TCPModel.IPMode = bytes[6] << 8 | bytes[7];

            // Addresses are built as dotted decimal without leading zeros: bytes C0 A8 01 0A give
            // 192.168.1.10.
            for (int i = 8; i < 12; i++)
            {
                if (i == 11)
                {
                    text = text + bytes[i].ToString();

                }
                else
                {
                    text = text + bytes[i] + ".";
                }
            }

            TCPModel.IPAddress = text;

            text = "";
            for (int i = 12; i < 16; i++)
            {
                if (i == 15)
                {
                    text = text + bytes[i].ToString();

                }
                else
                {
                    text = text + bytes[i] + ".";
                }
            }

            TCPModel.SubnetMask = text;

            text = "";

            for (int i = 16; i < 20; i++)
            {
                if (i == 19)
                {
                    text = text + bytes[i].ToString();

                }
                else
                {
                    text = text + bytes[i] + ".";
                }
            }

            TCPModel.Gateway = text;

            TCPModel.TCPPort = bytes[20] << 8 | bytes[21];
        }

        private BaseCommand readTCPSet;


        public BaseCommand ReadTCPSet
        {
            get
            {
                if (readTCPSet == null)
                {
                    readTCPSet = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                // A result of 0 selects the HID route with a hand-built frame. Any
                                // other value uses Communication, and only while the link is open;
                                // when it is closed the command does nothing and shows no message.
                                if (GetCommunicationTypeFunc() == 0)
                                {
                                    // The frame asks device CommunicationMCUID for 0x000B (11)
                                    // registers from 0x3C10, the same address and count the other
                                    // branch passes as 15376 and 11. The two trailing zero bytes
                                    // match the two spare bytes Send and Receive allocate before
                                    // calling CRC.CRC16.
                                    Byte[] request = new byte[] { 0xf4, 0x01, this.CommunicationMCUID, 0x03, 0x3C, 0x10, 0x00, 0x0B, 0x00, 0x00 };

                                    CRC.CRC16(ref request);

                                    var reply = HID.Instance.Send(request);

                                    if (reply == null)
                                    {
                                        IXRALIN.资源.MessageBox.Warning("读取失败");
                                        return;
                                    }

                                    // The data sits between a 6-byte header and 2 trailing bytes,
                                    // so a 30-byte reply yields the 22 bytes
                                    // TCPSettingDeserialization reads.
                                    byte[] bytes = new byte[reply.Length - 8];

                                    Array.Copy(reply, 6, bytes, 0, bytes.Length);

                                    TCPSettingDeserialization(bytes);

                                    IXRALIN.资源.MessageBox.Success("读取成功");
                                }
                                else
                                {
                                    if (Communication.IsOpen())
                                    {
                                        // Register 15376 is 0x3C10, the block the HID branch
                                        // requests; the result is passed on without slicing,
                                        // unlike the HID reply.
                                        byte[] bytes = Communication.Read(0x03, 15376, 11);

                                        if (bytes == null)
                                        {
                                            IXRALIN.资源.MessageBox.Warning("读取失败");
                                            return;
                                        }

                                        TCPSettingDeserialization(bytes);

                                        IXRALIN.资源.MessageBox.Success("读取成功");
                                    }
                                }
                            }));
                }

                return readTCPSet;
            }
        }


        public Visibility AutoVisibility
        {
            get
            {
                return autoVisibility;
            }
            set
            {
                autoVisibility = value;
                RaisePropertyChanged("AutoVisibility");
            }
        }


        /// <summary>
        /// Checks the IP address, gateway, subnet mask and port in that order and stops at the
        /// first failure. That failure's warning is shown and false is returned, so one problem is
        /// reported per attempt.
        /// </summary>
        private bool TCPSettingCheck()
        {
            if (!ModBusTCP.Instance.IsValidIP(TCPModel.IPAddress))
            {
                IXRALIN.资源.MessageBox.Warning("IP地址的格式不正确");
                return false;
            }

            if (!ModBusTCP.Instance.IsValidIP(TCPModel.Gateway))
            {
                IXRALIN.资源.MessageBox.Warning("网关的格式不正确");
                return false;
            }

            if (!ModBusTCP.Instance.IsValidIP(TCPModel.SubnetMask))
            {
                IXRALIN.资源.MessageBox.Warning("子网掩码的格式不正确");
                return false;
            }

            if (TCPModel.TCPPort > 65535 || TCPModel.TCPPort < 0)
            {
                IXRALIN.资源.MessageBox.Warning("端口的范围为0-65535");
                return false;
            }
            return true;
        }


        private BaseCommand writeTCPSet;

        public BaseCommand WriteTCPSet
        {
            get
            {
                if (writeTCPSet == null)
                {
                    writeTCPSet = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                // Validation runs before anything is serialized or sent, so a
                                // rejected setting causes no device traffic.
                                if (!TCPSettingCheck())
                                {
                                    return;
                                }

                                if (GetCommunicationTypeFunc() == 0)
                                {
                                    // The write frame is a 10-byte header, the 16 data bytes and 2
                                    // spare bytes, 28 in all. The header holds the device ID,
                                    // 0x10, start register 0x3C13, register count 0x0008 and byte
                                    // count 0x0010 (16).
                                    byte[] bytes = TCPSettingSerialization();

                                    byte[] command = new byte[12 + bytes.Length];

                                    command[0] = 0xf4;
                                    command[1] = 0x01;
                                    command[2] = CommunicationMCUID;
                                    command[3] = 0x10;
                                    command[4] = 0x3C;
                                    command[5] = 0x13;
                                    command[6] = 0x00;
                                    command[7] = 0x08;
                                    command[8] = 0x00;
                                    command[9] = 0x10;

                                    for (int i = 10; i < 10 + bytes.Length; i++)
                                    {
                                        command[i] = bytes[i - 10];
                                    }

                                    CRC.CRC16(ref command);

                                    var writeReply = HID.Instance.Send(command);

                                    if (writeReply == null)
                                    {
                                        IXRALIN.资源.MessageBox.Warning("写入失败");
                                        return;
                                    }

                                    // Once the write is acknowledged, the same 8 registers are
                                    // read back, because a non-null reply alone is not taken as
                                    // success.
                                    command = new byte[] { 0xf4, 0x01, CommunicationMCUID, 0x03, 0x3C, 0x13, 0x00, 0x08, 0x00, 0x00 };

                                    CRC.CRC16(ref command);

                                    var readReply = HID.Instance.Send(command);

                                    if (readReply == null)
                                    {
                                        IXRALIN.资源.MessageBox.Warning("写入失败");
                                        return;
                                    }

                                    // Strips the 6-byte header and 2 trailing bytes as in
                                    // ReadTCPSet. The 16 data bytes are then compared one by one
                                    // with what was written, and any difference reports failure.
                                    byte[] readBack = new byte[readReply.Length - 8];

                                    Array.Copy(readReply, 6, readBack, 0, readBack.Length);

                                    bool result = true;

                                    for (int i = 0; i < bytes.Length; i++)
                                    {
                                        if (bytes[i] != readBack[i])
                                        {
                                            result = false;
                                        }
                                    }

                                    if (result)
                                    {
                                        IXRALIN.资源.MessageBox.Success("写入成功");
                                        return;
                                    }
                                    else
                                    {
                                        IXRALIN.资源.MessageBox.Warning("写入失败");
                                        return;
                                    }
                                }
                                else
                                {
                                    // This route writes the same 16 bytes as 8 registers at 15379
                                    // and reads them back. The loop runs over the read-back length
                                    // and returns at the first byte that differs.
                                    if (Communication.IsOpen())
                                    {
                                        byte[] bytes = TCPSettingSerialization();

                                        if (!Communication.Write(15379, 8, bytes))
                                        {
                                            IXRALIN.资源.MessageBox.Warning("写入失败");
                                            return;
                                        }

                                        byte[] readBack = Communication.Read(0x03, 15379, 8);

                                        if (readBack == null)
                                        {
                                            IXRALIN.资源.MessageBox.Warning("写入失败");
                                            return;
                                        }
                                        for (int i = 0; i < readBack.Length; i++)
                                        {
                                            if (bytes[i] != readBack[i])
                                            {
                                                IXRALIN.资源.MessageBox.Warning("写入失败");
                                                return;
                                            }
                                        }

                                        IXRALIN.资源.MessageBox.Success("写入成功");
                                    }
                                }

                            }));
                }

                return writeTCPSet;
            }
        }


        private string pageText;

        public string PageText
        {
            get
            {
                // A null backing value is returned as an empty string, so readers of the property
                // never get null.
                return pageText != null ? pageText : "";
            }
            set
            {
                pageText = value;
                RaisePropertyChanged("PageText");
            }
        }


        public ObservableCollection<string> LogLines
        {
            get
            {
                return logLines;
            }
            set
            {
                logLines = value;
                RaisePropertyChanged("LogLines");
            }
        }

        private string faultContent;

        public string FaultContent
        {
            get { return faultContent; }
            set
            {
                faultContent = value;
                RaisePropertyChanged("FaultContent");
            }
        }

        private bool radioButton1IsChecked;

        public bool RadioButton1IsChecked
        {
            get { return radioButton1IsChecked; }
            set
            {
                radioButton1IsChecked = value;
                RaisePropertyChanged("RadioButton1IsChecked");
            }
        }

        private bool radioButton2IsChecked;

        public bool RadioButton2IsChecked
        {
            get { return radioButton2IsChecked; }
            set
            {
                radioButton2IsChecked = value;
                RaisePropertyChanged("RadioButton2IsChecked");
            }
        }

        private bool radioButton3IsChecked;

        public bool RadioButton3IsChecked
        {
            get { return radioButton3IsChecked; }
            set
            {
                radioButton3IsChecked = value;
                RaisePropertyChanged("RadioButton3IsChecked");
            }
        }

        private bool radioButton4IsChecked;

        public bool RadioButton4IsChecked
        {
            get { return radioButton4IsChecked; }
            set
            {
                radioButton4IsChecked = value;
                RaisePropertyChanged("RadioButton4IsChecked");
            }
        }

        private bool output1Check;

        public bool Output1Check
        {
            get { return output1Check; }
            set
            {
                output1Check = value;
                RaisePropertyChanged("Output1Check");
            }
        }

        private bool output2Check;

        public bool Output2Check
        {
            get { return output2Check; }
            set
            {
                output2Check = value;
                RaisePropertyChanged("Output2Check");
            }
        }

        private bool output3Check;

        public bool Output3Check
        {
            get { return output3Check; }
            set
            {
                output3Check = value;
                RaisePropertyChanged("Output3Check");
            }
        }

        private bool output4Check;

        public bool Output4Check
        {
            get { return output4Check; }
            set
            {
                output4Check = value;
                RaisePropertyChanged("Output4Check");
            }
        }

        private bool waiitingAnimationIsLoad;

        public bool WaiitingAnimationIsLoad
        {
            get { return waiitingAnimationIsLoad; }
            set
            {
                waiitingAnimationIsLoad = value;
                RaisePropertyChanged("WaiitingAnimationIsLoad");
            }
        }

        private string waitingForText;

        public string WaitingForText
        {
            get { return waitingForText; }
            set
            {
                waitingForText = value;
                RaisePropertyChanged("WaitingForText");
            }
        }


        #region 激光器校准参数导出


        /// <summary>
        /// Builds one comma-separated line of 44 fields with no trailing comma. Fields 0–6 are MCU
        /// IDs and serials, 7–8 driving voltage and frequency, and 9–17 fitting values. Fields
        /// 18–26 are APD values ending with its file path, 27–35 the same for LDD, 36–42 AGC, VMAG
        /// and CFD values, and 43 the measurement accuracy. ReadCalibrationParameter reads the
        /// fields back by these indexes, so any change in order here must be made there too.
        /// </summary>
        public BaseCommand WriteCalibrationParameter
        {
            get
            {
                if (writeCalibrationParameter == null)
                {
                    writeCalibrationParameter = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                string exportLine = "";

                                // MCU IDs and serials are written as they are held, as text.
                                exportLine += MCUID0 + "," + MCUID1 + "," + MCUID2 + "," + MCUID3 + "," + MCUSN0 + "," + MCUSN1 + "," + MCUSN2 + ",";

                                exportLine += DrivingVoltage + "," + DricingFrequency + ",";

                                exportLine += FittingModel.RangingOriginalTimeLimits1 + "," + FittingModel.RangingOriginalTimeLimits2 + "," + FittingModel.BOUND_K4_VALUE + "," + FittingModel.BOUND_K3_VALUE + "," + FittingModel.BOUND_K2_VALUE + "," + FittingModel.BOUND_K1_VALUE + "," + FittingModel.BOUND_K0_VALUE + "," + FittingModel.BOUND_LINEAR_K_VALUE + "," + FittingModel.BOUND_LINEAR_B_VALUE + ",";

                                exportLine += APD_SN0 + "," + APD_SN1 + "," + APD_SN2 + "," + APD_TEMP_CALI_K + "," + APD_TEMP_CALI_B + "," + APD_V_Adjust_Mode + "," + APD_V_K + "," + APD_V_B + "," + APDFilePath + ",";

                                exportLine += LDD_SN0 + "," + LDD_SN1 + "," + LDD_SN2 + "," + LDD_TEMP_CALI_K + "," + LDD_TEMP_CALI_B + "," + LDD_V_Adjust_Mode + "," + LDD_V_K + "," + LDD_V_B + "," + LDDFilePath + ",";

                                exportLine += AGC_Adjust_Mode + "," + AGC_Value + "," + AGC_V_Left + "," + AGC_V_Right + "," + VMAG_Adjust_Mode + "," + VMAG_Value + "," + CFD_Value + ",";

                                exportLine += FittingModel.MEASUREMENT_ACCURACY;



                                SaveFileDialog saveFileDialog = new SaveFileDialog();
                                saveFileDialog.Filter = "雷达参数校准文件(*.txt)|*.txt";
                                saveFileDialog.FileName = "新建雷达参数校准文件.txt";
                                // The line is written only when the user confirms the dialog;
                                // cancelling writes nothing. File.WriteAllText replaces an
                                // existing file of the chosen name.
                                if (saveFileDialog.ShowDialog() == true)
                                {
                                    File.WriteAllText(saveFileDialog.FileName, exportLine);
                                }
                            }
                        )
                    );
                }

                return writeCalibrationParameter;
            }
        }
        #endregion 

        private BaseCommand readCalibrationParameter;

        public BaseCommand ReadCalibrationParameter
        {
            get
            {
                if (readCalibrationParameter == null)
                {
                    readCalibrationParameter = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                OpenFileDialog openFileDialog = new OpenFileDialog();
                                openFileDialog.Filter = "雷达参数校准文件 (*.txt)|*.txt";
                                if (openFileDialog.ShowDialog() == true)
                                {
                                    string content = File.ReadAllText(openFileDialog.FileName);

                                    // An empty file is rejected before splitting, leaving every
                                    // value unchanged.
                                    if (content == null || content == "")
                                    {
                                        MessageBox.Warning("打开文件错误");
                                        return;
                                    }

                                    // Every field is checked before any is assigned, so a file
                                    // with fewer than 44 fields or a non-numeric field changes
                                    // nothing. Fields 0–6 are text and 26 and 35 file paths; the
                                    // listed ones are read with Convert.ToInt32, the rest with
                                    // Convert.ToDouble.
                                    string[] fields = content.Split(',');
                                    // This list must stay in step with the fields read by
                                    // Convert.ToInt32 below: 18–23, 27–32, 36, 37, 40 and 43. A
                                    // field checked here as double but read below as int would
                                    // pass the check and then throw on a value such as 1.5.
                                    int[] intFields = { 18, 19, 20, 21, 22, 23, 27, 28, 29, 30, 31, 32, 36, 37, 40, 43 };
                                    // Range(7, 37) covers indexes 7 through 43. Indexes 26 and 35
                                    // are skipped because they are paths, and 0–6 lie outside the
                                    // range because they are stored as text.
                                    if (fields.Length < 44 || Enumerable.Range(7, 37).Any(i => i != 26 && i != 35 && !(intFields.Contains(i) ? int.TryParse(fields[i], out _) : double.TryParse(fields[i], out _))))
                                    {
                                        MessageBox.Warning("打开文件错误");
                                        return;
                                    }
                                    APDFilePath = openFileDialog.FileName;

                                    MCUID0 = fields[0];
                                    MCUID1 = fields[1];
                                    MCUID2 = fields[2];
                                    MCUID3 = fields[3];
                                    MCUSN0 = fields[4];
                                    MCUSN1 = fields[5];
                                    MCUSN2 = fields[6];

                                    DrivingVoltage = Convert.ToDouble(fields[7]);
                                    DricingFrequency = Convert.ToDouble(fields[8]);

                                    FittingModel.RangingOriginalTimeLimits1 = Convert.ToDouble(fields[9]);
                                    FittingModel.RangingOriginalTimeLimits2 = Convert.ToDouble(fields[10]);
                                    FittingModel.BOUND_K4_VALUE = Convert.ToDouble(fields[11]);
                                    FittingModel.BOUND_K3_VALUE = Convert.ToDouble(fields[12]);
                                    FittingModel.BOUND_K2_VALUE = Convert.ToDouble(fields[13]);
                                    FittingModel.BOUND_K1_VALUE = Convert.ToDouble(fields[14]);
                                    FittingModel.BOUND_K0_VALUE = Convert.ToDouble(fields[15]);
                                    FittingModel.BOUND_LINEAR_K_VALUE = Convert.ToDouble(fields[16]);
                                    FittingModel.BOUND_LINEAR_B_VALUE = Convert.ToDouble(fields[17]);

                                    // Index 43 is read before the APD fields.
                                    FittingModel.MEASUREMENT_ACCURACY = Convert.ToInt32(fields[43]);



                                    APD_SN0 = Convert.ToInt32(fields[18]);
                                    APD_SN1 = Convert.ToInt32(fields[19]);
                                    APD_SN2 = Convert.ToInt32(fields[20]);
                                    APD_TEMP_CALI_K = Convert.ToInt32(fields[21]);
                                    APD_TEMP_CALI_B = Convert.ToInt32(fields[22]);
                                    APD_V_Adjust_Mode = Convert.ToInt32(fields[23]);
                                    APD_V_K = Convert.ToDouble(fields[24]);
                                    APD_V_B = Convert.ToDouble(fields[25]);
                                    APDFilePath = fields[26];



                                    LDD_SN0 = Convert.ToInt32(fields[27]);
                                    LDD_SN1 = Convert.ToInt32(fields[28]);
                                    LDD_SN2 = Convert.ToInt32(fields[29]);
                                    LDD_TEMP_CALI_K = Convert.ToInt32(fields[30]);
                                    LDD_TEMP_CALI_B = Convert.ToInt32(fields[31]);
                                    LDD_V_Adjust_Mode = Convert.ToInt32(fields[32]);
                                    LDD_V_K = Convert.ToDouble(fields[33]);
                                    LDD_V_B = Convert.ToDouble(fields[34]);
                                    LDDFilePath = fields[35];


                                    // The mode and value fields for AGC and the VMAG mode are
                                    // integers; the AGC voltage limits, VMAG value and CFD value
                                    // are doubles, matching the checks above.
                                    AGC_Adjust_Mode = Convert.ToInt32(fields[36]);
                                    AGC_Value = Convert.ToInt32(fields[37]);
                                    AGC_V_Left = Convert.ToDouble(fields[38]);
                                    AGC_V_Right = Convert.ToDouble(fields[39]);
                                    VMAG_Adjust_Mode = Convert.ToInt32(fields[40]);
                                    VMAG_Value = Convert.ToDouble(fields[41]);
                                    CFD_Value = Convert.ToDouble(fields[42]);
                                }
                            }
                        )
                    );
                }

                return readCalibrationParameter;
            }
        }

        /// <summary>
        /// Writes one frame given as space-separated hex bytes, then reads the same registers back.
        /// It returns true only when the returned data equals the data written. Tokens 2, 4–5 and
        /// 6–7 are taken as the device ID, register address and register count. Tokens from 10 on
        /// are taken as the data, so frameHex must follow the 10-byte write header used in WriteTCPSet.
        /// </summary>
        private bool Send(string frameHex)
        {
            bool result = false;
            // The work runs in a separate task, but Task.WaitAll blocks the caller until it ends.
            // The result is shared through the closure and read only after the wait.
            Task task = new Task(() =>
            {
                string[] tokens = frameHex.Split(' ');

                // Every token is parsed as hex into a frame two bytes longer than the token list,
                // and those two bytes are left for CRC.CRC16. A token that is not hex makes
                // Convert.ToByte throw inside the task, and WaitAll then rethrows it wrapped in an
                // AggregateException.
                byte[] frame = new byte[tokens.Length + 2];

                for (int i = 0; i < frame.Length - 2; i++)
                {
                    frame[i] = Convert.ToByte(tokens[i], 16);
                }

                CRC.CRC16(ref frame);

                int n = 0;

                // n is shared by write attempts and read-back attempts: each failed write and each
                // read-back try adds one, and the loop ends once n reaches 3. Example: a good
                // write followed by three mismatching reads brings n to 3, so no second write is
                // made. A failed write followed by a good write allows three more reads and ends
                // at n = 4.
                while (n < 3)
                {
                    var writeReply = Communication.WriteTest(frame);

                    if (writeReply == null)
                    {
                        n++;
                        continue;
                    }

                    // The read request reuses the device ID, start register and register count
                    // from the write frame, with 0x03 as the function byte, so it asks for exactly
                    // the registers just written.
                    Byte[] readRequest = new byte[10];

                    for (int j = 0; j < 3; j++)
                    {
                        readRequest[0] = 0xf4;
                        readRequest[1] = 0x01;
                        readRequest[2] = Convert.ToByte(tokens[2], 16);
                        readRequest[3] = 0x03;
                        readRequest[4] = Convert.ToByte(tokens[4], 16);
                        readRequest[5] = Convert.ToByte(tokens[5], 16);
                        readRequest[6] = Convert.ToByte(tokens[6], 16);
                        readRequest[7] = Convert.ToByte(tokens[7], 16);

                        CRC.CRC16(ref readRequest);

                        var readReply = Communication.WriteTest(readRequest);

                        if (readReply != null)
                        {
                            string readHex = "";

                            // Keeps only the bytes after the 6-byte header and before the 2
                            // trailing bytes, as uppercase two-digit hex with no separators.
                            for (int k = 0; k < readReply.Length; k++)
                            {
                                if (k > 5 && k < readReply.Length - 2)
                                {
                                    readHex += readReply[k].ToString("X2");
                                }
                            }

                            // The comparison is an exact string match, so the data tokens in frameHex
                            // must be uppercase two-digit hex. "0a" or "A" never matches the "0A"
                            // built from the reply.
                            string writtenHex = "";

                            // Joins the tokens from index 10 on, skipping the 10-byte header, to
                            // give the written data in the same form as readHex.
                            for (int k = 0; k < tokens.Length; k++)
                            {
                                if (k > 9)
                                {
                                    writtenHex += tokens[k];
                                }
                            }

                            // A match sets result and leaves the inner loop before n is
                            // incremented; the check after that loop then leaves the outer loop.
                            if (readHex == writtenHex)
                            {
                                result = true;
                                break;
                            }
                        }
                        n++;
                    }

                    if (result)
                    {
                        break;
                    }

                }
            });

            task.Start();

            Task.WaitAll(task);

            if (result)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Sends one frame built from space-separated hex tokens, with two spare bytes for
        /// CRC.CRC16. It returns the reply from Communication.WriteTest whole, header and trailing
        /// bytes included, or null when there is none. Unlike Send, it makes one attempt on the
        /// caller's thread and compares nothing.
        /// </summary>
        private byte[] Receive(string frameHex)
        {
            string[] tokens = frameHex.Split(' ');

            byte[] frame = new byte[tokens.Length + 2];

            for (int i = 0; i < frame.Length - 2; i++)
            {
                frame[i] = Convert.ToByte(tokens[i], 16);
            }

            CRC.CRC16(ref frame);

            byte[] bytes = Communication.WriteTest(frame);

            if (bytes == null)
            {
                return null;
            }

            if (bytes != null)
            {
                return bytes;
            }

            return null;
        }

        private BaseCommand readAll;

        public BaseCommand ReadAll
        {
            get
            {
                if (readAll == null)
                {
                    readAll = new BaseCommand(
                        new Action<object>(
                            o =>
                            {
                                // The IXRALIN_SF_V2 type reads IDs, the fitting set for true, APD,
                                // LDD and AGC; other types also read the motor parameters and the
                                // fitting set for false. The && chain stops at the first step
                                // returning false, so later groups are not read. Nothing here
                                // restores groups already read, and one failure message covers
                                // every case.
                                if (LidarType == ProductTypeEnum.IXRALIN_SF_V2)
                                {
                                    if (ReadIDANDSN()
                                        && ReadFITTINGPARAMETER(true)
                                        && READAPD()
                                        && READLDD()
                                        && READAGC()
                                    )
                                    {
                                        IXRALIN.资源.MessageBox.Success(Application.Current.FindResource("ReadOK"));
                                    }
                                    else
                                    {
                                        IXRALIN.资源.MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                    }
                                }
                                else
                                {
                                    if (ReadIDANDSN()
                                    && ReadMOTORPARAMETER()
                                    && ReadFITTINGPARAMETER(true)
                                    && ReadFITTINGPARAMETER(false)
                                    && READAPD()
                                    && READLDD()
                                    && READAGC()
                                     )
                                    {
                                        IXRALIN.资源.MessageBox.Success(Application.Current.FindResource("ReadOK"));
                                    }
                                    else
                                    {
                                        IXRALIN.资源.MessageBox.Warning(Application.Current.FindResource("ReadFailure"));
                                    }
                                }
                            }
                            )
                        );
                }

                return readAll;
            }
        }

        private BaseCommand writeAll;

        public BaseCommand WriteAll
        {
            get
            {
                if (writeAll == null)
                {
                    writeAll = new BaseCommand(
                    new Action<object>(
                    o =>
                    {
                        // For IXRALIN_SF_V2 only IDs, APD, LDD and AGC are written, with no motor
                        // or fitting writes; other types also write the motor parameters and both
                        // fitting sets. As in ReadAll, the chain stops at the first false and
                        // leaves earlier groups already written.
                        if (LidarType == ProductTypeEnum.IXRALIN_SF_V2)
                        {
                            if (WriteIDANDSN()
                            && WRITEAPD()
                            && WRITELDD()
                            && WRITEAGC())
                            {
                                // The resource value is turned into a string, and a null value is
                                // shown as an empty message.
                                IXRALIN.资源.MessageBox.Success(
                            Application.Current.FindResource("WriteDataSuccessfully")
                                ?.ToString() ?? "");
                            }
                            else
                            {
                                IXRALIN.资源.MessageBox.Warning(
                                Application.Current.FindResource("DataWriteFailure")
                                    ?.ToString() ?? "");
                            }
                        }
                        else
                        {
                            if (
                           WriteIDANDSN()
                           && WriteMOTORPARAMETER()
                           && WriteFITTINGPARAMETER(true)
                           && WriteFITTINGPARAMETER(false)
                           && WRITEAPD()
                           && WRITELDD()
                           && WRITEAGC())
                            {
                                IXRALIN.资源.MessageBox.Success(
                            Application.Current.FindResource("WriteDataSuccessfully")
                                ?.ToString() ?? "");
                            }
                            else
                            {
                                IXRALIN.资源.MessageBox.Warning(
                                Application.Current.FindResource("DataWriteFailure")
                                    ?.ToString() ?? "");
                            }
                        }
                    }
                    )
                    );
                }

                return writeAll;
            }
        }

        private bool isRight;

        public bool IsRight
        {
            get { return isRight; }
            set
            {
                isRight = value;
                RaisePropertyChanged("IsRight");
            }
        }


        private int inputFunctionConfiguration;

        public int InputFunctionConfiguration
        {
            get
            {
                return inputFunctionConfiguration;
            }
            set
            {
                inputFunctionConfiguration = value;
                RaisePropertyChanged("InputFunctionConfiguration");
            }
        }


        public Visibility MouseRightButtonDownVisibility
        {
            get { return mouseRightButtonDownVisibility; }
            set
            {
                mouseRightButtonDownVisibility = value;
                RaisePropertyChanged("MouseRightButtonDownVisibility");
            }
        }

        private bool realTimeScanning;

        public bool RealTimeScanning
        {
            get
            {
                return realTimeScanning;
            }
            set
            {
                realTimeScanning = value;
                RaisePropertyChanged("RealTimeScanning");
            }
        }


        private string m1_HardwareVersion;

        public string M1_HardwareVersion
        {
            get { return m1_HardwareVersion; }
            set
            {
                m1_HardwareVersion = value;
                RaisePropertyChanged("M1_HardwareVersion");
            }
        }

        private string m1_SoftwareVersion;

        public string M1_SoftwareVersion
        {
            get { return m1_SoftwareVersion; }
            set
            {
                m1_SoftwareVersion = value;
                RaisePropertyChanged("M1_SoftwareVersion");
            }
        }

        private string m1_SW_BUILD_TIME;

        public string M1_SW_BUILD_TIME
        {
            get { return m1_SW_BUILD_TIME; }
            set
            {
                m1_SW_BUILD_TIME = value;
                RaisePropertyChanged("M1_SW_BUILD_TIME");
            }
        }

        private string m2_HardwareVersion;

        public string M2_HardwareVersion
        {
            get { return m2_HardwareVersion; }
            set
            {
                m2_HardwareVersion = value;
                RaisePropertyChanged("M2_HardwareVersion");
            }
        }
    }
}
