/*
 * Holds one evaluation point as a record for binding: its ID, Angle and Actual value, statistics
 * over fitted data (mean, population and sample standard deviation, max, min, range,
 * moving-average extremes and counts), and four ranging-status counters. Every setter stores the
 * value in its backing field and then calls the inherited RaisePropertyChanged with a string
 * literal naming the property. No setter compares old and new values or checks a range, so
 * assigning the same number again still notifies. The class computes nothing itself; callers fill
 * every value.
 */
using IXRALIN.ViewModel.Common;

namespace IXRALIN.Model
{
    public class EvaluationPoint : NotificationObject
    {
        private int iD;
        private double angle;
        private double actual;

        private int effectiveSum;
        private double fitMeanValue;
        private double fitPopulationStandardDeviation;
        private double fitSampleStandardDeviation;
        private double fitMax;
        private double fitMin;
        private double fitRange;
        private double diffBetMean;
        private int numOfActualDistanceIntervals;//跳了多少次
        private int numberDeviationsFromMeanTheFittedData;
        private double maximumFittingDataMovingAverage;
        private double minimumFittingDataMovingAverage;

        /// <summary>
        /// Four int counters whose hex suffixes are part of their property names, so each
        /// notification string has to repeat that suffix exactly.
        /// </summary>
        private int frequencyRangingStatus0xFFF8;
        private int frequencyRangingStatus0xFFFE;
        private int frequencyRangingStatus0xFFFF;
        private int frequencyRangingStatus0xFFF0;

        public int ID
        {
            get { return iD; }
            set
            {
                iD = value;
                // These literals are not checked by the compiler. If ID is renamed without editing
                // the string, listeners keep watching a name that no longer fires.
                RaisePropertyChanged("ID");
            }
        }

        public double Angle
        {
            get { return angle; }
            set { angle = value;
                RaisePropertyChanged("Angle");
            }
        }

        public double Actual
        {
            get { return actual; }
            set
            {
                actual = value;
                RaisePropertyChanged("Actual");
            }
        }

        /// <summary>
        /// The one-line properties follow the same store-then-notify pattern. EffectiveSum is an
        /// int, while the fit statistics beside it are doubles.
        /// </summary>
        public int EffectiveSum{ get { return effectiveSum; } set { effectiveSum= value; RaisePropertyChanged("EffectiveSum"); } }
        public double FitMeanValue { get { return fitMeanValue; } set { fitMeanValue = value; RaisePropertyChanged("FitMeanValue"); } }
        public double FitPopulationStandardDeviation { get { return fitPopulationStandardDeviation; } set { fitPopulationStandardDeviation = value; RaisePropertyChanged("FitPopulationStandardDeviation"); } }
        /// <summary>
        /// The notification string must match the property name, FitSampleStandardDeviation.
        /// </summary>
        public double FitSampleStandardDeviation { get { return fitSampleStandardDeviation; } set { fitSampleStandardDeviation = value; RaisePropertyChanged("FitSampleStandardDeviation"); } }
        public double FitMax { get { return fitMax; } set { fitMax = value; RaisePropertyChanged("FitMax"); } }
        public double FitMin { get { return fitMin; } set { fitMin = value; RaisePropertyChanged("FitMin"); } }
        public double FitRange { get { return fitRange; } set { fitRange = value; RaisePropertyChanged("FitRange"); } }
        public double DiffBetMean { get { return diffBetMean; } set { diffBetMean = value; RaisePropertyChanged("DiffBetMean"); } }
        /// <summary>
        /// The property NumOfActialDistanceInterVals is spelled differently from its field
        /// numOfActualDistanceIntervals. The notification uses the property spelling, which is the
        /// name listeners match, so keep the string equal to the property name, not the field.
        /// </summary>
        public int NumOfActialDistanceInterVals { get { return numOfActualDistanceIntervals; } set { numOfActualDistanceIntervals = value; RaisePropertyChanged("NumOfActialDistanceInterVals"); } }
        public int NumberDeviationsFromMeanTheFittedData { get { return numberDeviationsFromMeanTheFittedData; } set { numberDeviationsFromMeanTheFittedData = value; RaisePropertyChanged("NumberDeviationsFromMeanTheFittedData"); } }
        /// <summary>
        /// The same rule holds here: MaxmunFittingDataMovingAverage and
        /// MinmunFittingDataMovingAverage notify under their property spellings, not under their
        /// maximum/minimum field names.
        /// </summary>
        public double MaxmunFittingDataMovingAverage { get { return maximumFittingDataMovingAverage; } set { maximumFittingDataMovingAverage = value; RaisePropertyChanged("MaxmunFittingDataMovingAverage"); } }
        public double MinmunFittingDataMovingAverage { get { return minimumFittingDataMovingAverage; } set { minimumFittingDataMovingAverage = value; RaisePropertyChanged("MinmunFittingDataMovingAverage"); } }

        //测距状态字段
        public int FrequencyRangingStatus0xFFF8 { get { return frequencyRangingStatus0xFFF8; } set { frequencyRangingStatus0xFFF8 = value;RaisePropertyChanged("FrequencyRangingStatus0xFFF8"); } }
        public int FrequencyRangingStatus0xFFFE { get { return frequencyRangingStatus0xFFFE; } set { frequencyRangingStatus0xFFFE = value; RaisePropertyChanged("FrequencyRangingStatus0xFFFE"); } }
        public int FrequencyRangingStatus0xFFFF { get { return frequencyRangingStatus0xFFFF; } set { frequencyRangingStatus0xFFFF = value; RaisePropertyChanged("FrequencyRangingStatus0xFFFF"); } }
        public int FrequencyRangingStatus0xFFF0 { get { return frequencyRangingStatus0xFFF0; } set { frequencyRangingStatus0xFFF0 = value; RaisePropertyChanged("FrequencyRangingStatus0xFFF0"); } }

    }
}
