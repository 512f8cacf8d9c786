/*
 * Holds fitting parameters as bindable properties and converts ten of them to and from the
 * device's integer form. Set scales an int array of at least ten values into properties, and
 * Equals applies the same scaling and compares exactly. Get packs the same ten values, in the same
 * index order, into a byte buffer. That order is: 0 and 1 the time limits, 2 to 6 K4 down to K0, 7
 * the linear K, 8 the linear B and 9 the accuracy. The numbered linear K/B pairs (2 to 4) and R1
 * to R4 are never read or written by Set, Equals or Get.
 */
using IXRALIN.ViewModel.Common;
using System;

namespace IXRALIN.Model
{
    /// <summary>
    /// Every setter stores the value and calls RaisePropertyChanged with the property's own name on
    /// each assignment, even when the value has not changed.
    /// </summary>
    public class FittingModel : NotificationObject
    {
        /// <summary>
        /// These starting values last until Set or a setter replaces them. They are in the same
        /// scaled form that Set produces, so on a fresh model Get sends 20000 * 1e6 / 299.792458
        /// truncated, which is 66712819, and sends 3335640 for 1000.
        /// </summary>
        private double rangingOriginalTimeLimits1 = 20000;
        private double rangingOriginalTimeLimits2 = 1000;

        public double RangingOriginalTimeLimits1
        {
            get { return rangingOriginalTimeLimits1; }
            set
            {
                rangingOriginalTimeLimits1 = value;
                RaisePropertyChanged("RangingOriginalTimeLimits1");
            }
        }
        public double RangingOriginalTimeLimits2
        {
            get { return rangingOriginalTimeLimits2; }
            set
            {
                rangingOriginalTimeLimits2 = value;
                RaisePropertyChanged("RangingOriginalTimeLimits2");
            }
        }
        /// <summary>
        /// For K4 down to K0, Set divides the raw int by 100000 and rounds the result to five
        /// decimals. A raw 150000 becomes 1.5, and a raw -29000 becomes -0.29.
        /// </summary>
        private double bOUND_K4_VALUE;

        public double BOUND_K4_VALUE
        {
            get { return bOUND_K4_VALUE; }
            set {
                bOUND_K4_VALUE = value;
                RaisePropertyChanged("BOUND_K4_VALUE");
            }
        }
        private double bOUND_K3_VALUE;

        public double BOUND_K3_VALUE
        {
            get { return bOUND_K3_VALUE; }
            set {
                bOUND_K3_VALUE = value;
                RaisePropertyChanged("BOUND_K3_VALUE");
            }
        }
        private double bOUND_K2_VALUE;

        public double BOUND_K2_VALUE
        {
            get { return bOUND_K2_VALUE; }
            set {
                bOUND_K2_VALUE = value;
                RaisePropertyChanged("BOUND_K2_VALUE");
            }
        }
        private double bOUND_K1_VALUE;

        public double BOUND_K1_VALUE
        {
            get { return bOUND_K1_VALUE; }
            set
            {
                bOUND_K1_VALUE = value;
                RaisePropertyChanged("BOUND_K1_VALUE");
            }
        }
        private double bOUND_K0_VALUE;

        public double BOUND_K0_VALUE
        {
            get { return bOUND_K0_VALUE; }
            set {
                bOUND_K0_VALUE = value;
                RaisePropertyChanged("BOUND_K0_VALUE");
            }
        }
        /// <summary>
        /// Set divides the raw int by 10000 with no rounding, so a raw 12345 becomes 1.2345.
        /// </summary>
        private double bOUND_LINEAR_K_VALUE;

        public double BOUND_LINEAR_K_VALUE
        {
            get { return bOUND_LINEAR_K_VALUE; }
            set { 
                bOUND_LINEAR_K_VALUE = value;
                RaisePropertyChanged("BOUND_LINEAR_K_VALUE");
            }
        }
        /// <summary>
        /// Set divides the raw int by 10 with no rounding, so a raw 253 becomes 25.3.
        /// </summary>
        private double bOUND_LINEAR_B_VALUE;

        public double BOUND_LINEAR_B_VALUE
        {
            get { return bOUND_LINEAR_B_VALUE; }
            set {
                bOUND_LINEAR_B_VALUE = value;
                RaisePropertyChanged("BOUND_LINEAR_B_VALUE");
            }
        }
        /// <summary>
        /// This pair and the two numbered pairs after it are not part of the ten-value device
        /// exchange. A change here reaches only bindings.
        /// </summary>
        private double bOUND_LINEAR_K_VALUE2;

        public double BOUND_LINEAR_K_VALUE2
        {
            get { return bOUND_LINEAR_K_VALUE2; }
            set
            {
                bOUND_LINEAR_K_VALUE2 = value;
                RaisePropertyChanged("BOUND_LINEAR_K_VALUE2");
            }
        }
        private double bOUND_LINEAR_B_VALUE2;

        public double BOUND_LINEAR_B_VALUE2
        {
            get { return bOUND_LINEAR_B_VALUE2; }
            set
            {
                bOUND_LINEAR_B_VALUE2 = value;
                RaisePropertyChanged("BOUND_LINEAR_B_VALUE2");
            }
        }

        private double bOUND_LINEAR_K_VALUE3;

        public double BOUND_LINEAR_K_VALUE3
        {
            get { return bOUND_LINEAR_K_VALUE3; }
            set
            {
                bOUND_LINEAR_K_VALUE3 = value;
                RaisePropertyChanged("BOUND_LINEAR_K_VALUE3");
            }
        }
        private double bOUND_LINEAR_B_VALUE3;

        public double BOUND_LINEAR_B_VALUE3
        {
            get { return bOUND_LINEAR_B_VALUE3; }
            set {
                bOUND_LINEAR_B_VALUE3 = value;
                RaisePropertyChanged("BOUND_LINEAR_B_VALUE3");
            }
        }

        private double bOUND_LINEAR_K_VALUE4;
        public double BOUND_LINEAR_K_VALUE4
        {
            get { return bOUND_LINEAR_K_VALUE4; }
            set
            {
                bOUND_LINEAR_K_VALUE4 = value;
                RaisePropertyChanged("BOUND_LINEAR_K_VALUE4");
            }
        }
        private double bOUND_LINEAR_B_VALUE4;
        public double BOUND_LINEAR_B_VALUE4
        {
            get { return bOUND_LINEAR_B_VALUE4; }
            set
            {
                bOUND_LINEAR_B_VALUE4 = value;
                RaisePropertyChanged("BOUND_LINEAR_B_VALUE4");
            }
        }

        /// <summary>
        /// R1 to R4 are plain bindable values; none of the conversion methods in this class reads
        /// or writes them.
        /// </summary>
        private double r1;
        public double R1
        {
            get { return r1; }
            set
            {
                r1 = value;
                RaisePropertyChanged("R1");
            }
        }
        private double r2;

        public double R2
        {
            get { return r2; }
            set {
                r2 = value;
                RaisePropertyChanged("R2");
            }
        }
        private double r3;

        public double R3
        {
            get { return r3; }
            set {
                r3 = value;
                RaisePropertyChanged("R3");
            }
        }
        private double r4;

        public double R4
        {
            get { return r4; }
            set {
                r4 = value;
                RaisePropertyChanged("R4");
            }
        }

        /// <summary>
        /// Set stores index 9 unchanged, but Get sends only its low 16 bits. A raw 70000 is kept as
        /// 70000 here yet goes out as 70000 - 65536 = 4464.
        /// </summary>
        private int mEASUREMENT_ACCURACY;

        public int MEASUREMENT_ACCURACY
        {
            get { return mEASUREMENT_ACCURACY; }
            set {
                mEASUREMENT_ACCURACY = value;
                RaisePropertyChanged("MEASUREMENT_ACCURACY");
            }
        }



        /// <summary>
        /// 与设备参数比较
        /// </summary>
        public bool Equals(int[] deviceParameters)
        {
            // This is an overload taking int[], not an override of object.Equals, so == and
            // collection lookups do not use it. A null array throws NullReferenceException at
            // Length. An array shorter than ten returns false, and any elements past index 9 are
            // ignored. The method returns false at the first field that differs.
            if (deviceParameters.Length < 10) return false;

            // Each comparison uses exact double != with no tolerance, built from the same
            // expression Set uses, so right after Set(p) the call Equals(p) is true. A raw 66712
            // maps to 20.0: a model value of 20.0 matches it, but 20.0004 typed in a view does
            // not.
            if (RangingOriginalTimeLimits1 != Math.Round(deviceParameters[0] / 1e6 * 299.792458 , 3)) return false;
            if (RangingOriginalTimeLimits2 != Math.Round(deviceParameters[1] / 1e6 * 299.792458 , 3)) return false;
            if (BOUND_K4_VALUE != Math.Round(deviceParameters[2] / 100000.0d , 5)) return false;
            if (BOUND_K3_VALUE != Math.Round(deviceParameters[3] / 100000.0d , 5)) return false;
            if (BOUND_K2_VALUE != Math.Round(deviceParameters[4] / 100000.0d , 5)) return false;
            if (BOUND_K1_VALUE != Math.Round(deviceParameters[5] / 100000.0d , 5)) return false;
            if (BOUND_K0_VALUE != Math.Round(deviceParameters[6] / 100000.0d , 5)) return false;
            // The linear values are not rounded here or in Set. Both methods divide the same int
            // by the same constant, so they produce the same double and compare equal.
            if (BOUND_LINEAR_K_VALUE != deviceParameters[7] / 10000.0d) return false;
            if (BOUND_LINEAR_B_VALUE != deviceParameters[8] / 10.0d) return false;
            // The accuracy is compared as the raw integer, without scaling.
            if (MEASUREMENT_ACCURACY != deviceParameters[9]) return false;
            return true;
        }

        /// <summary>
        /// 从设备参数设置到模型
        /// </summary>
        public bool Set(int[] deviceParameters)
        {
            // The length check comes before any assignment, so a short array leaves the model
            // unchanged and returns false; any array of ten or more returns true. Each assignment
            // raises its own notification, so a listener can see a mix of old and new values until
            // the last assignment finishes.
            if (deviceParameters.Length < 10) return false;
            // Math.Round without a mode rounds a midpoint to the even digit. A raw 66712 gives
            // 19.99975446, which is stored as 20.0, and Get truncates that back to 66712.
            RangingOriginalTimeLimits1 = Math.Round(deviceParameters[0] / 1e6 * 299.792458, 3);
            RangingOriginalTimeLimits2 = Math.Round(deviceParameters[1] / 1e6 * 299.792458, 3);
            // A five-decimal round matches the 1e5 scale, so any raw int comes back exactly when
            // Get multiplies by 1e5 and rounds.
            BOUND_K4_VALUE = Math.Round(deviceParameters[2] / 100000.0d, 5);
            BOUND_K3_VALUE = Math.Round(deviceParameters[3] / 100000.0d, 5);
            BOUND_K2_VALUE = Math.Round(deviceParameters[4] / 100000.0d, 5);
            BOUND_K1_VALUE = Math.Round(deviceParameters[5] / 100000.0d, 5);
            BOUND_K0_VALUE = Math.Round(deviceParameters[6] / 100000.0d, 5);
            // A raw 12345 becomes 1.2345, and Get rounds 1.2345 * 1e4 back to 12345.
            BOUND_LINEAR_K_VALUE = deviceParameters[7] / 10000.0d;
            BOUND_LINEAR_B_VALUE = deviceParameters[8] / 10.0d;
            // Stored as received; Get writes only its low two bytes.
            MEASUREMENT_ACCURACY = deviceParameters[9];
            return true;
        }

        /// <summary>
        /// 导出数据到设备
        /// </summary>
        public byte[] Get()
        {
            // Builds 38 bytes: nine 4-byte big-endian integers, then a 2-byte
            // MEASUREMENT_ACCURACY, in the order Set reads. The time limits are truncated toward
            // zero: time limit 20.000 gives 20 * 1e6 / 299.792458 = 66712.82, sent as 66712,
            // which Set turns back into 20.000. The K and LINEAR values are rounded to the nearest
            // whole number, so a raw 29000 that Set read as 0.29 (0.29 * 1e5 = 28999.999...) goes
            // back as 29000. Negative values keep their two's complement bytes, because >> on int
            // is arithmetic and the byte cast keeps the low 8 bits. A K value of 1.5 becomes
            // 150000, sent as bytes 00 02 49 F0. Only the low 16 bits of MEASUREMENT_ACCURACY are
            // sent.
            return new byte[] {
                (byte)((int)(RangingOriginalTimeLimits1 * 1e6 / 299.792458) >> 24),
                (byte)((int)(RangingOriginalTimeLimits1 * 1e6 / 299.792458) >> 16),
                (byte)((int)(RangingOriginalTimeLimits1 * 1e6 / 299.792458) >> 8) ,
                (byte)((int)(RangingOriginalTimeLimits1 * 1e6 / 299.792458)),
                (byte)((int)(RangingOriginalTimeLimits2 * 1e6 / 299.792458) >> 24),
                (byte)((int)(RangingOriginalTimeLimits2 * 1e6 / 299.792458) >> 16),
                (byte)((int)(RangingOriginalTimeLimits2 * 1e6 / 299.792458) >> 8),
                (byte)((int)(RangingOriginalTimeLimits2 * 1e6 / 299.792458)),
                (byte)((int)Math.Round(BOUND_K4_VALUE * 1e5 ) >> 24),
                (byte)((int)Math.Round(BOUND_K4_VALUE * 1e5 ) >> 16),
                (byte)((int)Math.Round(BOUND_K4_VALUE * 1e5 ) >> 8),
                (byte)((int)Math.Round(BOUND_K4_VALUE * 1e5 )),
                (byte)((int)Math.Round(BOUND_K3_VALUE * 1e5 ) >> 24),
                (byte)((int)Math.Round(BOUND_K3_VALUE * 1e5 ) >> 16),
                (byte)((int)Math.Round(BOUND_K3_VALUE * 1e5 ) >> 8),
                (byte)((int)Math.Round(BOUND_K3_VALUE * 1e5 )),
                (byte)((int)Math.Round(BOUND_K2_VALUE * 1e5 ) >> 24),
                (byte)((int)Math.Round(BOUND_K2_VALUE * 1e5 ) >> 16),
                (byte)((int)Math.Round(BOUND_K2_VALUE * 1e5 ) >> 8),
                (byte)((int)Math.Round(BOUND_K2_VALUE * 1e5 )),
                (byte)((int)Math.Round(BOUND_K1_VALUE * 1e5 ) >> 24),
                (byte)((int)Math.Round(BOUND_K1_VALUE * 1e5 ) >> 16),
                (byte)((int)Math.Round(BOUND_K1_VALUE * 1e5 ) >> 8),
                (byte)((int)Math.Round(BOUND_K1_VALUE * 1e5 )),
                (byte)((int)Math.Round(BOUND_K0_VALUE * 1e5 ) >> 24),
                (byte)((int)Math.Round(BOUND_K0_VALUE * 1e5 ) >> 16),
                (byte)((int)Math.Round(BOUND_K0_VALUE * 1e5 ) >> 8),
                (byte)((int)Math.Round(BOUND_K0_VALUE * 1e5 )),
                (byte)((int)Math.Round(BOUND_LINEAR_K_VALUE * 1e4 ) >> 24),
                (byte)((int)Math.Round(BOUND_LINEAR_K_VALUE * 1e4 ) >> 16),
                (byte)((int)Math.Round(BOUND_LINEAR_K_VALUE * 1e4 ) >> 8),
                (byte)((int)Math.Round(BOUND_LINEAR_K_VALUE * 1e4 )),
                (byte)((int)Math.Round(BOUND_LINEAR_B_VALUE * 1e1) >> 24),
                (byte)((int)Math.Round(BOUND_LINEAR_B_VALUE * 1e1) >> 16),
                (byte)((int)Math.Round(BOUND_LINEAR_B_VALUE * 1e1) >> 8),
                (byte)((int)Math.Round(BOUND_LINEAR_B_VALUE * 1e1)),
                (byte)(MEASUREMENT_ACCURACY >> 8),
                (byte)(MEASUREMENT_ACCURACY),
                };
        }
    }
}
