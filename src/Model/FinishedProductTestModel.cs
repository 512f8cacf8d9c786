/*
 * Holds one set of test statistics as bindable properties: each setter stores the value and then
 * calls RaisePropertyChanged with the property's own name. No property is computed from another,
 * so whoever fills the model must set every value. For example, setting Maximum and Minimum leaves
 * Range unchanged.
 */
using IXRALIN.ViewModel.Common;
using System;

namespace IXRALIN.Model
{
    /// <summary>
    /// No setter compares the old value with the new one, so assigning the same value again still
    /// calls RaisePropertyChanged.
    /// </summary>
    public class FinishedProductTestModel : NotificationObject
    {
        private double angle;

        public double Angle
        {
            get { return angle; }
            set
            {
                angle = value;
                // The string passed must match the property name exactly. Renaming a property
                // without changing its string stops bound views from seeing its updates.
                RaisePropertyChanged("Angle");
            }
        }
        private double actualrange;

        public double Actualrange
        {
            get { return actualrange; }
            set
            {
                actualrange = value;
                RaisePropertyChanged("Actualrange");
            }
        }
        private int frequencyOfValidData;

        public int FrequencyOfValidData
        {
            get { return frequencyOfValidData; }
            set
            {
                frequencyOfValidData = value;
                RaisePropertyChanged("FrequencyOfValidData");
            }
        }

        /// <summary>
        /// Maximum, Minimum and Range are int, while the mean and deviation values are double.
        /// Assigning a double here needs an explicit cast, and an (int) cast drops the fraction, so
        /// 12.9 becomes 12.
        /// </summary>
        private int maximum;
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                RaisePropertyChanged("Maximum");
            }
        }

        private int minimum;
        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                RaisePropertyChanged("Minimum");
            }
        }

        private int range;
        public int Range
        {
            get { return range; }
            set
            {
                range = value;
                RaisePropertyChanged("Range");
            }
        }
        private double differenceFromMean;

        public double DifferenceFromMean
        {
            get { return differenceFromMean; }
            set
            {
                differenceFromMean = value;
                RaisePropertyChanged("DifferenceFromMean");
            }
        }
        private double validDataMean;

        public double ValidDataMean
        {
            get { return validDataMean; }
            set
            {
                validDataMean = value;
                RaisePropertyChanged("ValidDataMean");
            }
        }


        /// <summary>
        /// Both deviation values are stored as given; this class does not compute either of them
        /// from any data.
        /// </summary>
        private double populationStdDev;

        public double PopulationStdDev
        {
            get { return populationStdDev; }
            set
            {
                populationStdDev = value;
                RaisePropertyChanged("PopulationStdDev");
            }
        }
        private double sampleStdDev;

        public double SampleStdDev
        {
            get { return sampleStdDev; }
            set
            {
                sampleStdDev = value;
                RaisePropertyChanged("SampleStdDev");
            }
        }


        /// <summary>
        /// The count and the ratio are independent fields. Nothing here keeps InRangeRatio_50mm
        /// consistent with InRangeCount_50mm.
        /// </summary>
        private int inRangeCount_50mm;
        public int InRangeCount_50mm
        {
            get { return inRangeCount_50mm; }
            set
            {
                inRangeCount_50mm = value;
                RaisePropertyChanged("InRangeCount_50mm");
            }
        }

        private double inRangeRatio_50mm;
        public double InRangeRatio_50mm
        {
            get { return inRangeRatio_50mm; }
            set
            {
                inRangeRatio_50mm = value;
                RaisePropertyChanged("InRangeRatio_50mm");
            }
        }
        /// <summary>
        /// As with the in-range pair, OutlierCount and OutlierRatio are set separately, and neither
        /// one updates the other.
        /// </summary>
        private int outlierCount;
        public int OutlierCount
        {
            get { return outlierCount; }
            set
            {
                outlierCount = value;
                RaisePropertyChanged("OutlierCount");
            }
        }
        private double outlierRatio;
        public double OutlierRatio
        {
            get { return outlierRatio; }
            set
            {
                outlierRatio = value;
                RaisePropertyChanged("OutlierRatio");
            }
        }
    }
}
