/*
 * Reads motor timing words from the device lap by lap and turns them into several results: an
 * instantaneous speed and an angular acceleration for each angle slot, a speed for each lap, and a
 * moving average. These feed chart collections and a text report bound to the view.
 * ReadRotateSpeed reads on a worker task and posts each lap's chart points through the dispatcher.
 * DrawInstantaneousVelocity, DrawAcceleration and DrawSpecifiedAngle later redraw charts from the
 * per-lap arrays left in MotorInstantSpeedInR and MotorInstantSpeedAccInR, so they have data only
 * after a read. LinearFittingCommand calls ReadFit to average scans into fitScanDistances and then
 * calls LinearFitting, for M1 and, on FunctionalSafety units, also M3. The add, delete and test
 * commands pick the M1 or M3 finished-product list by ProductTestSelected, and the remaining
 * members are bindable properties that raise change notifications.
 */
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRALIN.ViewModel
{
    partial class MainViewModel : NotificationObject
    {
        public BaseCommand ReadRotateSpeed
        {
            get
            {
                // Built on first access and cached in readRotateSpeed, so every later get returns
                // the same command instance.
                if (readRotateSpeed == null)
                {
                    readRotateSpeed = new BaseCommand(o =>
                    {
                        // ReadRotateSpeedContent is both the button text and the busy flag. It
                        // becomes "读取中..." below and returns to "读取" when the run ends or faults,
                        // so clicks during a run fall through this test and do nothing.
                        if (ReadRotateSpeedContent == "读取")
                        {
                            // The angle picks slot (angle + 45) / 3 of the 119 words read per lap,
                            // and the chart lap numbers are compared on the UI thread below.
                            if (!int.TryParse(SpecifiedAngle, out int angle) || angle < -45 || (angle + 45) / 3 >= 119)
                            {
                                // Accepted angles run from -45 to 311. Angle 311 gives slot 356 /
                                // 3 = 118, while 312 gives 119 and is rejected. Angle 0 maps to
                                // slot 15.
                                资源.MessageBox.Warning(Application.Current.FindResource("TheInputAngleIsInvalid"));
                                return;
                            }
                            // The lap numbers are checked only for being integers. A number
                            // outside the run's laps is not rejected here; it never matches a lap
                            // in the equality tests below, so that chart simply stays empty.
                            if (!int.TryParse(TrendChartNumberOfTurns, out _) || !int.TryParse(AcceleratedSpeedChartNumberOfTurns, out _))
                            {
                                资源.MessageBox.Warning(Application.Current.FindResource("TheFormatOfTheInputIsIncorrect"));
                                return;
                            }
                            ReadRotateSpeedContent = "读取中...";

                            // Every result list and chart collection is emptied before the worker
                            // starts. Index i in the four per-lap lists is therefore lap i of this
                            // run, and the charts show only this run.
                            MotorInstantSpeedInRad.Clear();
                            MotorInstantSpeedInR.Clear();
                            MotorInstantSpeedAccInR.Clear();
                            MotorInstantSpeedAccInRad.Clear();
                            TrendChartOfInstantaneousAngularVelocity.Clear();
                            ChangeInAngularAcceleration.Clear();
                            Data.Clear();
                            InstantaneousSpeedAtASpecifiedAngle.Clear();
                            MovingAverageSpeed.Clear();

                            // The read loop runs on a thread-pool task. Chart collections are
                            // touched only inside Dispatcher.BeginInvoke, while the plain lists
                            // and the scalar properties are written from the worker.
                            Task.Run(() =>
                            {
                                // One speed per test lap, kept so the moving-average window can be
                                // summed over past laps.
                                double[] lapSpeeds = new double[TestLaps];

                                // One entry per complete window. With TestLaps 10 and
                                // NumberOfMovingAverages 3 it has 8 entries: average[0] covers
                                // laps 0 to 2 and average[7] covers laps 7 to 9.
                                double[] average = new double[lapSpeeds.Length - NumberOfMovingAverages + 1];

                                for (int i = 0; i < TestLaps; i++)
                                {
                                    int wordSum = 0;
                                    byte[] bytes = new byte[] { };
                                    // Both product branches read the same word count, each from
                                    // its own start address.
                                    if (LidarType == ProductTypeEnum.LS01_SF_V2)
                                    {
                                        bytes = Communication.Read(0x04, 0x7918, 119);
                                    }
                                    else
                                    {
                                        bytes = Communication.Read(0x04, 0x4300, 119);
                                    }
                                    // Two bytes make one word; a trailing odd byte, if any, is
                                    // dropped by the integer division.
                                    int[] words = new int[bytes.Length / 2];
                                    double[] scaledWords = new double[words.Length];
                                    // Fresh zero-filled arrays are appended for each lap. Any slot
                                    // skipped by the guards below stays 0 and still counts in
                                    // later averages, variances and charts.
                                    MotorInstantSpeedInR.Add(new double[words.Length]);
                                    MotorInstantSpeedInRad.Add(new double[words.Length]);
                                    MotorInstantSpeedAccInR.Add(new double[words.Length]);
                                    MotorInstantSpeedAccInRad.Add(new double[words.Length]);
                                    for (int j = 0; j < words.Length; j++)
                                    {
                                        // Words are big-endian: the bytes 0x01, 0x2C give (1 << 8)
                                        // | 44 = 300.
                                        words[j] = (bytes[j * 2] << 8) | bytes[j * 2 + 1];

                                        // The first word is scaled by 72 and the rest by 36, so a
                                        // raw 3600 becomes 50 in slot 0 but 100 in any other slot.
                                        if (j == 0)
                                        {
                                            scaledWords[j] = words[j] / 72.0;
                                        }
                                        else
                                        {
                                            scaledWords[j] = words[j] / 36.0;
                                        }

                                        // Guards the division below; a zero or tiny scaled word
                                        // leaves both speeds at 0 for that slot.
                                        if (scaledWords[j] > 0.0001)
                                        {
                                            // 60 / 72 / 100 * 1000000 is about 8333.33, so scaledWords
                                            // 100 gives about 83.333.
                                            MotorInstantSpeedInR[i][j] = 60.0 / 72 / 100 * 1000000 / scaledWords[j];

                                            // The Rad series is the R series times 2π, so 83.333
                                            // becomes about 523.6.
                                            MotorInstantSpeedInRad[i][j] = MotorInstantSpeedInR[i][j] * 2 * Math.PI;
                                        }
                                        //角加速度
                                        if (j >= 1 && words[j] != 0 && scaledWords[j] > 0.0001)
                                        {
                                            // The acceleration for slot j is stored at index j -
                                            // 1. It is the speed change from slot j - 1 to slot j,
                                            // divided by slot j's scaled word and multiplied by
                                            // 1000000. Speeds 80 and 83.333 with scaledWords[j]
                                            // 100 give 3.333 / 100 * 1000000 = about 33330. If
                                            // slot j - 1 was skipped, its speed is 0, so the
                                            // change is slot j's whole speed. Index words.Length -
                                            // 1 is never written and stays 0.
                                            MotorInstantSpeedAccInR[i][j - 1] =
                                                (MotorInstantSpeedInR[i][j] - MotorInstantSpeedInR[i][j - 1])
                                                / scaledWords[j] * 1000000;
                                            MotorInstantSpeedAccInRad[i][j - 1] =
                                                (MotorInstantSpeedInRad[i][j] - MotorInstantSpeedInRad[i][j - 1])
                                                / scaledWords[j] * 1000000;
                                        }

                                        // The sum adds raw words, so slot 0 counts at full weight
                                        // here even though its speed used the halved scale.
                                        wordSum += words[j];
                                    }
                                    // wordSum is divided by 36.0, so this is double division. A sum
                                    // of 36000 gives 1000000 / 1000 = 1000. A sum of 0 gives
                                    // +Infinity instead of throwing.
                                    double lapSpeed = 1000000 / (wordSum / 36.0);

                                    // Updated on the worker thread every lap, so the bound value
                                    // follows the latest lap speed.
                                    AverageRotationalSpeedOfTheAnglePoint = Round(lapSpeed, 3);

                                    // Stored before the window test so that the window sum below
                                    // includes this lap.
                                    lapSpeeds[i] = lapSpeed;

                                    // A window needs NumberOfMovingAverages laps, so the first
                                    // average appears at lap N - 1. With N 3, lap 4 averages laps
                                    // 2, 3 and 4 into average[2].
                                    if (i >= NumberOfMovingAverages - 1)
                                    {
                                        double windowSum = 0;
                                        for (int j = i - NumberOfMovingAverages + 1; j <= i; j++)
                                        {
                                            windowSum += lapSpeeds[j];
                                        }

                                        average[i - NumberOfMovingAverages + 1] = windowSum / NumberOfMovingAverages;

                                        MovingAverageRotationalSpeed = Round(average[i - NumberOfMovingAverages + 1], 3);
                                    }
                                    else
                                    {
                                        // Until the first window is full, the displayed moving
                                        // average is 0.
                                        MovingAverageRotationalSpeed = 0;
                                    }

                                    // The for-loop variable i is shared across iterations, so the
                                    // lap number is copied for the queued delegate, which may run
                                    // after i has moved on.
                                    var lap = i;

                                    //异步UI
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // The delegate reads average and MotorInstantSpeedInR only
                                        // at this lap's indexes. Both were filled before the
                                        // delegate was queued, and later laps write other indexes.
                                        if (lap >= NumberOfMovingAverages - 1)
                                        {
                                            MovingAverageSpeed.Add(new LineDataPoint()
                                            {
                                                X = lap - NumberOfMovingAverages + 1,
                                                Y = average[lap - NumberOfMovingAverages + 1]
                                            });
                                        }
                                        // Data gets one point per lap: the lap index against that
                                        // lap's speed.
                                        Data.Add(new LineDataPoint()
                                        {
                                            X = lap,
                                            Y = lapSpeed
                                        });
                                        //实时添加指定角度速度

                                        InstantaneousSpeedAtASpecifiedAngle.Add(new LineDataPoint()
                                        {
                                            X = lap,
                                            Y = MotorInstantSpeedInR[lap][(Convert.ToInt32(SpecifiedAngle) + 45) / 3]
                                        });


                                        // The trend chart is drawn once, on the lap whose number
                                        // equals TrendChartNumberOfTurns. X is the slot index
                                        // times 3, so slot 10 plots at 30.
                                        if (lap == Convert.ToInt32(TrendChartNumberOfTurns))
                                        {
                                            for (int j = 0; j < MotorInstantSpeedInR[Convert.ToInt32(TrendChartNumberOfTurns)].Length; j++)
                                            {
                                                TrendChartOfInstantaneousAngularVelocity.Add(new LineDataPoint()
                                                {
                                                    X = j * 3,
                                                    Y = MotorInstantSpeedInR[Convert.ToInt32(TrendChartNumberOfTurns)][j]
                                                });
                                            }

                                        }
                                        // Same pattern for the acceleration chart. Its last slot
                                        // is never written and plots as 0.
                                        if (lap == Convert.ToInt32(
                                            AcceleratedSpeedChartNumberOfTurns))
                                        {
                                            for (int j = 0; j < MotorInstantSpeedAccInR[Convert.ToInt32(
                                                AcceleratedSpeedChartNumberOfTurns)].Length; j++)
                                            {
                                                ChangeInAngularAcceleration.Add(new LineDataPoint()
                                                {
                                                    X = j * 3,
                                                    Y = MotorInstantSpeedAccInR[Convert.ToInt32(
                                                        AcceleratedSpeedChartNumberOfTurns)][j]
                                                });
                                            }
                                        }
                                    }));
                                    // Waits 40 ms before the next lap is read.
                                    Thread.Sleep(40);
                                }
                                //计算总转速方差
                                var meanValue = average.Average(); //计算平均值.
                                // Sum of squared deviations of the moving averages, not of the raw
                                // lap speeds in lapSpeeds. It is divided by the count below, which
                                // makes it a population variance.
                                var variance = average.Sum(x => Math.Pow(x - meanValue, 2));

                                // The report is appended to MotorAnalysisResults, so each run adds
                                // a block below earlier ones instead of replacing them. Each +=
                                // raises a change notification from the worker thread.
                                MotorAnalysisResults += "***********************************\n";
                                MotorAnalysisResults += $"测试圈数:{TestLaps}\n";
                                MotorAnalysisResults += $"(移动平均)总平均转速{meanValue.ToString("F3")}\n";
                                // For moving averages 10, 12 and 14, the mean is 12 and the
                                // squared deviations sum to 8, so 8 / 3 ≈ 2.667 is printed.
                                MotorAnalysisResults += $"(移动平均)总平均转速方差{(variance / average.Count()).ToString("F3")}\n";

                                //计算某一圈各角度点(瞬时转速)方差
                                var lapSlotMean = MotorInstantSpeedInR[TestLaps - 1].Average();
                                // Only the last lap's slots enter this mean and variance, and any
                                // zero slots in that lap pull both values down.
                                MotorAnalysisResults += $"{TestLaps}圈各角度点(瞬时转速)平均值{lapSlotMean.ToString("F3")}\n";
                                var lapSlotVariance = MotorInstantSpeedInR[TestLaps - 1].Sum(x => Math.Pow(x - lapSlotMean, 2)) /
                                                    MotorInstantSpeedInR[TestLaps - 1].Length;
                                MotorAnalysisResults += $"{TestLaps}圈各角度点(瞬时转速)方差{lapSlotVariance.ToString("F3")}\n";
                                // One value per stored lap, taken at the specified angle's slot.
                                // The lists were cleared at the start, so this holds TestLaps
                                // entries.
                                List<double> angleSpeeds = new List<double>();
                                //指定角度瞬时转速方差
                                for (int i = 0; i < MotorInstantSpeedInR.Count(); i++)
                                {
                                    angleSpeeds.Add(MotorInstantSpeedInR[i][(Convert.ToInt32(SpecifiedAngle) + 45) / 3]);
                                }
                                // Population mean and variance across laps at that one slot,
                                // printed with three decimals.
                                var angleSpeedMean = angleSpeeds.Average();
                                MotorAnalysisResults += $"指定角度{SpecifiedAngle}°瞬时转速({TestLaps}圈)平均值{angleSpeedMean.ToString("F3")}\n";
                                var angleSpeedVariance = angleSpeeds.Sum(x => Math.Pow(x - angleSpeedMean, 2)) / angleSpeeds.Count();
                                MotorAnalysisResults += $"指定角度{SpecifiedAngle}°瞬时转速({TestLaps}圈)方差{angleSpeedVariance.ToString("F3")}\n";

                                MotorAnalysisResults += $"***********************************\n\n";
                                // Invoked from the worker thread once the report text for this run
                                // is complete.
                                GetMotorAnalysisResultsAction?.Invoke();
                                // This reset re-arms the command, since the check at the top
                                // ignores clicks while the text differs. It is reached only when
                                // every step above completes; a failed run is re-armed below.
                                ReadRotateSpeedContent = "读取";
                            }
                            ).ContinueWith(t =>
                            {
                                // E.g. no reply to a read, or a moving-average window longer than
                                // the test laps.
                                ReadRotateSpeedContent = "读取";
                                // t.Exception is an AggregateException, and its first inner
                                // exception supplies the message shown. The continuation runs only
                                // when the task faulted, so a completed run shows no warning here.
                                资源.MessageBox.Warning("读取失败\n" + t.Exception.InnerException.Message);
                            }, TaskContinuationOptions.OnlyOnFaulted);
                        }
                    });
                }

                return readRotateSpeed;
            }
        }

        /// <summary>
        /// 各角度点平均转速
        /// </summary>
        public double AverageRotationalSpeedOfTheAnglePoint
        {
            get
            {
                return averageRotationalSpeedOfTheAnglePoint;
            }
            set
            {
                averageRotationalSpeedOfTheAnglePoint = value;
                // The string must match the property name exactly, or bound views are not told of
                // the change.
                RaisePropertyChanged("AverageRotationalSpeedOfTheAnglePoint");
            }
        }

        /// <summary>
        /// Like every setter in this part, this one raises the notification on each set, even when
        /// the new brush equals the old one.
        /// </summary>
        public SolidColorBrush AlertZoneStatus
        {
            get
            {
                return alertZoneStatus;
            }
            set
            {
                alertZoneStatus = value;
                RaisePropertyChanged("AlertZoneStatus");
            }
        }

        public SolidColorBrush MonitoringAreaErrorStatus
        {
            get
            {
                return monitoringAreaErrorStatus;
            }
            set
            {
                monitoringAreaErrorStatus = value;
                RaisePropertyChanged("MonitoringAreaErrorStatus");
            }
        }

        public int M2AlertPointScore
        {
            get
            {
                return m2AlertPointScore;
            }
            set
            {
                m2AlertPointScore = value;
                RaisePropertyChanged("M2AlertPointScore");
            }
        }

        public int M2HazardPointCount
        {
            get
            {
                return m2HazardPointCount;
            }
            set
            {
                m2HazardPointCount = value;
                RaisePropertyChanged("M2HazardPointCount");
            }
        }

        public int M3AlertPointScore
        {
            get
            {
                return m3AlertPointScore;
            }
            set
            {
                m3AlertPointScore = value;
                RaisePropertyChanged("M3AlertPointScore");
            }
        }

        public int M3HazardPointCount
        {
            get
            {
                return m3HazardPointCount;
            }
            set
            {
                m3HazardPointCount = value;
                RaisePropertyChanged("M3HazardPointCount");
            }
        }

        public int M2WarningStatus
        {
            get
            {
                return m2WarningStatus;
            }
            set
            {
                m2WarningStatus = value;
                RaisePropertyChanged("M2WarningStatus");
            }
        }

        public int M2DangerStatus
        {
            get
            {
                return m2DangerStatus;
            }
            set
            {
                m2DangerStatus = value;
                RaisePropertyChanged("M2DangerStatus");
            }
        }

        public int M3WarningStatus
        {
            get
            {
                return m3WarningStatus;
            }
            set
            {
                m3WarningStatus = value;
                RaisePropertyChanged("M3WarningStatus");
            }
        }

        public int M3DangerStatus
        {
            get
            {
                return m3DangerStatus;
            }
            set
            {
                m3DangerStatus = value;
                RaisePropertyChanged("M3DangerStatus");
            }
        }




        /// <summary>
        /// A second set of the same eight scores, counts and statuses as above, each with its own
        /// field and notification name.
        /// </summary>
        public int M2AlertPointScoreE
        {
            get
            {
                return m2AlertPointScoreE;
            }
            set
            {
                m2AlertPointScoreE = value;
                RaisePropertyChanged("M2AlertPointScoreE");
            }
        }

        public int M2HazardPointCountE
        {
            get
            {
                return m2HazardPointCountE;
            }
            set
            {
                m2HazardPointCountE = value;
                RaisePropertyChanged("M2HazardPointCountE");
            }
        }

        public int M3AlertPointScoreE
        {
            get
            {
                return m3AlertPointScoreE;
            }
            set
            {
                m3AlertPointScoreE = value;
                RaisePropertyChanged("M3AlertPointScoreE");
            }
        }

        public int M3HazardPointCountE
        {
            get
            {
                return m3HazardPointCountE;
            }
            set
            {
                m3HazardPointCountE = value;
                RaisePropertyChanged("M3HazardPointCountE");
            }
        }

        public int M2WarningStatusE
        {
            get
            {
                return m2WarningStatusE;
            }
            set
            {
                m2WarningStatusE = value;
                RaisePropertyChanged("M2WarningStatusE");
            }
        }

        public int M2DangerStatusE
        {
            get
            {
                return m2DangerStatusE;
            }
            set
            {
                m2DangerStatusE = value;
                RaisePropertyChanged("M2DangerStatusE");
            }
        }

        public int M3WarningStatusE
        {
            get
            {
                return m3WarningStatusE;
            }
            set
            {
                m3WarningStatusE = value;
                RaisePropertyChanged("M3WarningStatusE");
            }
        }

        public int M3DangerStatusE
        {
            get
            {
                return m3DangerStatusE;
            }
            set
            {
                m3DangerStatusE = value;
                RaisePropertyChanged("M3DangerStatusE");
            }
        }

        public SolidColorBrush DangerousAreaStatus
        {
            get
            {
                return dangerousAreaStatus;
            }
            set
            {
                dangerousAreaStatus = value;
                RaisePropertyChanged("DangerousAreaStatus");
            }
        }

        public SolidColorBrush AlertZoneStatus2
        {
            get
            {
                return alertZoneStatus2;
            }
            set
            {
                alertZoneStatus2 = value;
                RaisePropertyChanged("AlertZoneStatus2");
            }
        }

        /// <summary>
        /// ReadRotateSpeed compares this value as exact text. "读取" and "读取中..." must stay in step
        /// with that comparison, or the command either never runs again or runs while busy.
        /// </summary>
        public string ReadRotateSpeedContent
        {
            get
            {
                return readRotateSpeedContent;
            }
            set
            {
                readRotateSpeedContent = value;
                RaisePropertyChanged("ReadRotateSpeedContent");
            }
        }


        public int StainDetection
        {
            get
            {
                return stainDetection;
            }
            set
            {
                stainDetection = value;
                RaisePropertyChanged("StainDetection");
            }
        }

        public int DistanceMeasurementComparison
        {
            get
            {
                return distanceMeasurementComparison;
            }
            set
            {
                distanceMeasurementComparison = value;
                RaisePropertyChanged("DistanceMeasurementComparison");
            }
        }

        public int ComparisonOfLDDTemperatures
        {
            get
            {
                return comparisonOfLDDTemperatures;
            }
            set
            {
                comparisonOfLDDTemperatures = value;
                RaisePropertyChanged("ComparisonOfLDDTemperatures");
            }
        }

        public int LDDBiasComparison
        {
            get
            {
                return lDDBiasComparison;
            }
            set
            {
                lDDBiasComparison = value;
                RaisePropertyChanged("LDDBiasComparison");
            }
        }

        public int ComparisonOfAPDTemperatures
        {
            get
            {
                return comparisonOfAPDTemperatures;
            }
            set
            {
                comparisonOfAPDTemperatures = value;
                RaisePropertyChanged("ComparisonOfAPDTemperatures");
            }
        }

        public int APDBiasComparison
        {
            get
            {
                return aPDBiasComparison;
            }
            set
            {
                aPDBiasComparison = value;
                RaisePropertyChanged("APDBiasComparison");
            }
        }

        public int CascadeInputComparison
        {
            get
            {
                return cascadeInputComparison;
            }
            set
            {
                cascadeInputComparison = value;
                RaisePropertyChanged("CascadeInputComparison");
            }
        }





        /// <summary>
        /// Set by ReadRotateSpeed every lap: 0 until a full window exists, then the newest window
        /// average.
        /// </summary>
        public double MovingAverageRotationalSpeed
        {
            get
            {
                return movingAverageRotationalSpeed;
            }
            set
            {
                movingAverageRotationalSpeed = value;
                RaisePropertyChanged("MovingAverageRotationalSpeed");
            }
        }

        public string MotorAnalysisResults
        {
            get
            {
                return motorAnalysisResults;
            }
            set
            {
                motorAnalysisResults = value;
                RaisePropertyChanged("MotorAnalysisResults");
            }
        }

        /// <summary>
        /// 绘制角度的瞬时速度
        /// </summary>
        public BaseCommand DrawInstantaneousVelocity
        {
            // Built on first access and cached, like the other commands here.
            get
            {
                if (drawInstantaneousVelocity == null)
                {
                    drawInstantaneousVelocity = new BaseCommand(o =>
                    {
                        // The lap must be a stored lap: after a 10-lap run, 0 to 9 are accepted.
                        // Before any run the list is empty, so every number is rejected.
                        if (!int.TryParse(TrendChartNumberOfTurns, out int lap) || lap < 0 || lap >= MotorInstantSpeedInR.Count)
                        {
                            资源.MessageBox.Warning(Application.Current.FindResource("TheFormatOfTheInputIsIncorrect"));
                            return;
                        }
                        // Cleared at once, then refilled through the dispatcher with the chosen
                        // lap's slots, with X as the slot index times 3.
                        TrendChartOfInstantaneousAngularVelocity.Clear();
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            for (int j = 0; j < MotorInstantSpeedInR[Convert.ToInt32(TrendChartNumberOfTurns)].Length; j++)
                            {
                                TrendChartOfInstantaneousAngularVelocity.Add(new LineDataPoint()
                                {
                                    X = j * 3,
                                    Y = MotorInstantSpeedInR[Convert.ToInt32(TrendChartNumberOfTurns)][j]
                                });
                            }
                        }));
                    });
                }

                return drawInstantaneousVelocity;
            }
        }

        /// <summary>
        /// 绘制角度的加速度
        /// </summary>
        public BaseCommand DrawAcceleration
        {
            get
            {
                if (drawAcceleration == null)
                {
                    drawAcceleration = new BaseCommand(o =>
                    {
                        // Same bounds rule against the acceleration list, which holds as many laps
                        // as the speed list after a run.
                        if (!int.TryParse(AcceleratedSpeedChartNumberOfTurns, out int lap) || lap < 0 || lap >= MotorInstantSpeedAccInR.Count)
                        {
                            资源.MessageBox.Warning(Application.Current.FindResource("TheFormatOfTheInputIsIncorrect"));
                            return;
                        }
                        // The refill includes the last slot, which the read never writes, so it
                        // plots as 0.
                        ChangeInAngularAcceleration.Clear();
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            for (int j = 0; j < MotorInstantSpeedAccInR[Convert.ToInt32(AcceleratedSpeedChartNumberOfTurns)].Length; j++)
                            {
                                ChangeInAngularAcceleration.Add(new LineDataPoint()
                                {
                                    X = j * 3,
                                    Y = MotorInstantSpeedAccInR[Convert.ToInt32(AcceleratedSpeedChartNumberOfTurns)][j]
                                });
                            }
                        }));
                    });
                }

                return drawAcceleration;
            }
        }

        /// <summary>
        /// 指定角度的速度
        /// </summary>
        public BaseCommand DrawSpecifiedAngle
        {
            get
            {
                if (drawSpecifiedAngle == null)
                {
                    drawSpecifiedAngle = new BaseCommand(o =>
                    {
                        // Same angle range as ReadRotateSpeed: -45 to 311 maps to slots 0 to 118.
                        if (!int.TryParse(SpecifiedAngle, out int angle) || angle < -45 || (angle + 45) / 3 >= 119)
                        {
                            资源.MessageBox.Warning(Application.Current.FindResource("TheInputAngleIsInvalid"));
                            return;
                        }
                        InstantaneousSpeedAtASpecifiedAngle.Clear();
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // One point per stored lap, with X as the lap index. If no run has
                            // been made, the chart is cleared and stays empty.
                            for (int j = 0; j < MotorInstantSpeedInR.Count; j++)
                            {
                                InstantaneousSpeedAtASpecifiedAngle.Add(new LineDataPoint()
                                {
                                    X = j,
                                    Y = MotorInstantSpeedInR[j][(Convert.ToInt32(SpecifiedAngle) + 45) / 3]
                                });
                            }
                        }));
                    });
                }

                return drawSpecifiedAngle;
            }
        }

        /// <summary>
        /// 瞬时角速度趋势图（圈数）
        /// </summary>
        public string TrendChartNumberOfTurns
        {
            // Kept as the text typed in. Each user parses it with int.TryParse before use, so text
            // that is not a number is rejected there instead of failing here.
            get
            {
                return trendChartNumberOfTurns;
            }
            set
            {
                trendChartNumberOfTurns = value;
                RaisePropertyChanged("TrendChartNumberOfTurns");
            }
        }

        /// <summary>
        /// 瞬时角加速度趋势图（圈数）
        /// </summary>
        public string AcceleratedSpeedChartNumberOfTurns
        {
            get
            {
                return acceleratedSpeedChartNumberOfTurns;
            }
            set
            {
                acceleratedSpeedChartNumberOfTurns = value;
                RaisePropertyChanged("AcceleratedSpeedChartNumberOfTurns");
            }
        }

        /// <summary>
        /// 指定角度（°）
        /// </summary>
        public string SpecifiedAngle
        {
            get
            {
                return specifiedAngle;
            }
            set
            {
                specifiedAngle = value;
                RaisePropertyChanged("SpecifiedAngle");
            }
        }


        /// <summary>
        /// Filled by ReadRotateSpeed with each lap's speed; the list is cleared at the start of
        /// every run.
        /// </summary>
        public ObservableCollection<LineDataPoint> Data
        {
            get { return _data; }
            set
            {
                _data = value;
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// 瞬时角速度趋势图
        /// </summary>
        public ObservableCollection<LineDataPoint> TrendChartOfInstantaneousAngularVelocity
        {
            get
            {
                return trendChartOfInstantaneousAngularVelocity;
            }
            set
            {
                trendChartOfInstantaneousAngularVelocity = value;
                RaisePropertyChanged("TrendChartOfInstantaneousAngularVelocity");
            }

        }

        /// <summary>
        /// 瞬时角加速度趋势图
        /// </summary>
        public ObservableCollection<LineDataPoint> ChangeInAngularAcceleration
        {
            get
            {
                return changeInAngularAcceleration;
            }
            set
            {
                changeInAngularAcceleration = value;
                RaisePropertyChanged("ChangeInAngularAcceleration");
            }

        }

        /// <summary>
        /// 指定角度瞬时转速
        /// </summary>
        public ObservableCollection<LineDataPoint> InstantaneousSpeedAtASpecifiedAngle
        {
            get
            {
                return instantaneousSpeedAtASpecifiedAngle;
            }
            set
            {
                instantaneousSpeedAtASpecifiedAngle = value;
                RaisePropertyChanged("InstantaneousSpeedAtASpecifiedAngle");
            }

        }

        /// <summary>
        /// Percent of reads done, set on the UI thread by ReadFit and
        /// GetFinishedProductTestingData. It is set before each read, so the last value ReadFit
        /// shows is 2999 / 3000 * 100 ≈ 99.97.
        /// </summary>
        public double FittingProgress
        {
            get
            {
                return fittingProgress;
            }
            set
            {
                fittingProgress = value;
                RaisePropertyChanged("FittingProgress");
            }
        }

        /// <summary>
        /// Passed to LinearFitting for M1, while MatchingModelM3 is passed for M3.
        /// </summary>
        public MatchingModel MatchingModel
        {
            get { return matchingModel; }
            set { matchingModel = value; RaisePropertyChanged("MatchingModel"); }
        }

        public MatchingModel MatchingModelM3
        {
            get { return matchingModelM3; }
            set { matchingModelM3 = value; RaisePropertyChanged("MatchingModelM3"); }
        }

        /// <summary>
        /// Sends the frame, then sums up to 3000 scans from ReadMonitoringToPolarCoordinatesFunc
        /// per slot into fitScanDistances and turns each sum into a mean scaled by 1/1000. flag is passed
        /// through to the scan read. False when the device does not answer.
        /// </summary>
        bool ReadFit(bool flag)
        {
            // The frame carries CommunicationMCUID. CRC16 takes the array by ref, so what is sent
            // is the array as CRC16 leaves it.
            byte[] bytes = new byte[] { 0xF4, 0x01, CommunicationMCUID, 0xCC, 0x02, 0x01, 0x00, 0x00 };

            CRC.CRC16(ref bytes);
            var reply = HID.Instance.Send(bytes);
            // On no reply it returns before fitScanDistances is cleared, so fitScanDistances keeps its previous contents.
            if (reply == null)
            {
                资源.MessageBox.Warning("进入拟合模式失败");
                return false;
            }
            // Cleared only once a reply has arrived, because the sums below accumulate into this
            // array.
            Array.Clear(fitScanDistances, 0, fitScanDistances.Length);

            // Count of accepted readings per slot, so each slot is averaged over its own number of
            // valid scans rather than over 3000.
            int[] counts = new int[540];

            // A double, so i / 3000 divides in floating point: at i 1500 the progress is 50, where
            // integer division would give 0.
            double i = 0;

            int failedReads = 0;
            while (i < 3000)
            {
                // Invoke waits for the UI thread to apply the progress before the next read. With
                // no Application, the update is skipped.
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    FittingProgress = i / 3000 * 100;
                }));

                if (failedReads > 3)
                {
                    break;
                }

                // flag selects what ReadMonitoringToPolarCoordinatesFunc reads:
                // LinearFittingCommand passes true for M1 and false for M3.
                var scan = ReadMonitoringToPolarCoordinatesFunc(flag);

                for (int j = 0; j < scan.Length; j++)
                {
                    // Zero and the listed values are left out of both the sum and the count.
                    if (scan[j] != 0 && scan[j] != 65520 && scan[j] != 65535 && scan[j] != 65534 && scan[j] != 65528)
                    {
                        fitScanDistances[j] += scan[j];
                        counts[j] += 1;
                    }
                }
                failedReads = 0;
                i++;
            }
            if (failedReads > 3)
            {
                资源.MessageBox.Warning("通信错误!");
                return false;
            }
            //计算平均值
            for (int j = 0; j < fitScanDistances.Length; j++)
            {
                if (counts[j] != 0)
                {
                    // Mean of the accepted readings scaled by 1/1000: readings 2000 and 2200 give
                    // 4200 / 2 / 1000 = 2.1. Slots with no accepted reading stay 0 from the clear
                    // above.
                    fitScanDistances[j] = fitScanDistances[j] / counts[j] / 1000.0;
                }
            }
            return true;
        }
        /// <summary>
        /// Asks for a path and writes the text as UTF-8 with a byte order mark, replacing any
        /// existing file. Cancelling the dialog writes nothing.
        /// </summary>
        public void Save(StringBuilder csvContent)
        {

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "InputRegister(*.csv)|*.csv";
            saveFileDialog.FileName = "InputRegister.csv";
            if (saveFileDialog.ShowDialog() == true)
            {
                File.WriteAllText(saveFileDialog.FileName, csvContent.ToString(), new UTF8Encoding(true));
                资源.MessageBox.Success("保存成功");
            }
        }

        /// <summary>
        /// Collects testCount scans from ReadMonitoringToPolarCoordinatesFunc in read order and
        /// reports progress like ReadFit, but keeps every raw scan instead of averaging. A
        /// testCount of 0 returns an empty list.
        /// </summary>
        private List<double[]> GetFinishedProductTestingData(bool flag, int testCount)
        {
            // A double for the same reason as in ReadFit: i / testCount must divide in floating
            // point.
            double i = 0;

            int failedReads = 0;

            List<double[]> scans = new List<double[]>();

            while (i < testCount)
            {
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    FittingProgress = i / testCount * 100;
                }));

                if (failedReads > 3)
                {
                    break;
                }

                var scan = ReadMonitoringToPolarCoordinatesFunc(flag);

                scans.Add(scan);

                failedReads = 0;
                i++;
            }
            if (failedReads > 3)
            {
                资源.MessageBox.Warning("通信错误!");
                return null;
            }

            return scans;

        }

        public int TestCount
        {
            get
            {
                return testCount;
            }
            set
            {
                testCount = value;
                RaisePropertyChanged("TestCount");
            }
        }

        /// <summary>
        /// Status text set by LinearFittingCommand before each fit-mode read.
        /// </summary>
        public string FittingText
        {
            get
            {
                return fittingText;
            }
            set
            {
                fittingText = value;
                RaisePropertyChanged("FittingText");
            }
        }

        public BaseCommand LinearFittingCommand
        {
            get
            {
                if (linearFittingCommand == null)
                {
                    linearFittingCommand = new BaseCommand(o =>
                    {
                        // Runs on a started Task so that the device reads and the progress Invoke
                        // calls stay off the UI thread.
                        new Task(() =>
                        {
                            FittingText = "读取M1扫描数据中";
                            // M1 is always read and fitted first. M3 is handled only for
                            // FunctionalSafety.
                            // A device that does not enter fit mode leaves fitScanDistances stale, so
                            // nothing is fitted or written.
                            if (!ReadFit(true)) return;
                            // Fits M1 with MatchingModel straight after its scans are averaged.
                            // The M3 ReadFit that follows clears and refills fitScanDistances.
                            LinearFitting(MatchingModel, true);
                            if (LidarType == ProductTypeEnum.FunctionalSafety)
                            {
                                FittingText = "读取M3扫描数据中";
                                if (!ReadFit(false)) return;
                                LinearFitting(MatchingModelM3, false);
                            }
                            // The check is handed to DownLoadAction as a callback. It compares M1
                            // and, on FunctionalSafety units, also M3 through
                            // ReadFITTINGPARAMETEREquals.
                            DownLoadAction.Invoke(() =>
                            {
                                bool matches = ReadFITTINGPARAMETEREquals(true);
                                if (LidarType == ProductTypeEnum.FunctionalSafety)
                                {
                                    // The single & does not short-circuit, so the M3 comparison
                                    // still runs when M1 has already failed.
                                    matches = matches & ReadFITTINGPARAMETEREquals(false);
                                }

                                if (matches)
                                {
                                    资源.MessageBox.Success("拟合成功");
                                }
                                else
                                {
                                    资源.MessageBox.Warning("拟合失败");
                                }
                            });
                        }).Start();
                    });
                }

                return linearFittingCommand;
            }
        }

        public RelayCommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(o =>
                    {
                        // ProductTestSelected 0 selects the M1 list and any other value selects
                        // the M3 list; the add and test commands use the same rule.
                        if (ProductTestSelected == 0)
                        {
                            // The parameter is cast to FinishedProductTestModel, so any other type
                            // throws. Remove ignores an item that is not in the list.
                            M1FinishedProductTestModels.Remove((FinishedProductTestModel)o);
                        }
                        else
                        {
                            M3FinishedProductTestModels.Remove((FinishedProductTestModel)o);
                        }

                    });
                }

                return deleteCommand;
            }
        }

        private void InitialTestAngle()
        {
            double[] angles = new double[] { };
            for (int i = 0; i < angles.Length; i++)
            {
                FinishedProductTestModel finishedProductTestModel = new FinishedProductTestModel();
                finishedProductTestModel.Angle = angles[i];
                M1FinishedProductTestModels.Add(finishedProductTestModel);
                M3FinishedProductTestModels.Add(finishedProductTestModel);
            }
        }

        public BaseCommand AddTestPointsCommand
        {
            get
            {
                if (addTestPointsCommand == null)
                {
                    addTestPointsCommand = new BaseCommand(o =>
                    {
                        // Each click adds a new model with the current TestAngle; repeated angles
                        // are not filtered out.
                        FinishedProductTestModel finishedProductTestModel = new FinishedProductTestModel();
                        finishedProductTestModel.Angle = TestAngle;

                        if (ProductTestSelected == 0)
                            M1FinishedProductTestModels.Add(finishedProductTestModel);
                        else
                            M3FinishedProductTestModels.Add(finishedProductTestModel);

                    });
                }

                return addTestPointsCommand;
            }
        }

        public double TestAngle
        {
            get
            {
                return testAngle;
            }
            set
            {
                testAngle = value;
                RaisePropertyChanged("TestAngle");
            }
        }

        public BaseCommand FinishedProductTestingCommand
        {
            get
            {
                if (finishedProductTestingCommand == null)
                {
                    finishedProductTestingCommand = new BaseCommand(o =>
                    {
                        // ProductTest runs off the UI thread. true goes with the M1 list and false
                        // with M3, matching the flag ReadFit receives for each.
                        new Task(() =>
                        {
                            if (ProductTestSelected == 0)
                            {
                                ProductTest(true, M1FinishedProductTestModels);
                            }
                            else
                            {
                                ProductTest(false, M3FinishedProductTestModels);
                            }
                        }).Start();

                    });
                }

                return finishedProductTestingCommand;
            }
        }
    }
}
