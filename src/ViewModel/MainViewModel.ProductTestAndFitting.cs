/*
 * Main view-model logic for finished-product test statistics, linear distance calibration,
 * switching the UI language and finding devices on the local network. ProductTest computes
 * per-angle statistics from a set of scan arrays, mapping each angle to a scan index with
 * (angle+45)*2. LinearFitting pairs measured distances from fitScanDistances (GetFittedDataX) with
 * fixed reference distances (GetFittedDataY) and fits a line to them. It records error metrics,
 * then reads, updates and writes back the device fitting parameters, in that order. ScanDevices
 * pings the subnet and resolves MACs through arp using GetMacAddressTextAsync and
 * WaitForExitAsync, then lists matching devices through the dispatcher.
 */
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using IXRALIN.资源;
using MathNet.Numerics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using MessageBox = IXRALIN.资源.MessageBox;


namespace IXRALIN.ViewModel
{
	internal partial class MainViewModel : NotificationObject
	{
		/// <summary>
		/// Fills each row of the given collection from the scan arrays fetched for flag and
		/// TestCount; if that fetch returns null, the rows keep their old values.
		/// </summary>
		private void ProductTest(bool flag, ObservableCollection<FinishedProductTestModel> finishedProductTestModels)
		{
			List<double[]> testingData = GetFinishedProductTestingData(flag, TestCount);
			// Invoke runs synchronously on the UI thread, so the progress is reset before any row
			// is computed.
			Application.Current?.Dispatcher.Invoke(new Action(() =>
			{
				FittingProgress = 0;
			}));
			// Readings equal to any of these four values are left out of every statistic and are
			// counted in OutlierCount instead.
			var excludeValue = new HashSet<double> { 65520, 65528, 65534, 65535 };
			if (testingData != null)
			{
				foreach (var item in finishedProductTestModels)
				{
					// Angle −45 maps to index 0 and each half unit is one step, so 90 gives
					// (90+45)*2 = 270 and 100.5 gives 291; the cast truncates any finer fraction.
					int sample = (int)((item.Angle + 45) * 2);

					// 基础统计计算
					item.FrequencyOfValidData = testingData.Count(arr => !excludeValue.Contains(arr[sample]));

					// With no valid reading, Max, Min and Average would throw on an empty
					// sequence, so the row is zeroed and every reading counted as an outlier.
					if (item.FrequencyOfValidData == 0)
					{
						item.Maximum = item.Minimum = item.Range = item.InRangeCount_50mm = 0;
						item.ValidDataMean = item.DifferenceFromMean = item.PopulationStdDev = item.SampleStdDev = item.InRangeRatio_50mm = 0;
						item.OutlierCount = testingData.Count;
						item.OutlierRatio = Math.Round((double)item.OutlierCount / TestCount * 100, 2);
						continue;
					}

					// Max and Min are cast to int, so fractional readings are truncated before
					// Range is taken.
					item.Maximum = (int)testingData.Where(arr => !excludeValue.Contains(arr[sample])).Max(arr => arr[sample]);
					item.Minimum = (int)testingData.Where(arr => !excludeValue.Contains(arr[sample])).Min(arr => arr[sample]);
					item.Range = item.Maximum - item.Minimum;
					item.ValidDataMean = testingData.Where(arr => !excludeValue.Contains(arr[sample])).Average(arr => arr[sample]);
					// This is the mean minus Actualrange, so a mean of 1003.5 against 1000 gives
					// 3.5.
					item.DifferenceFromMean = item.ValidDataMean - item.Actualrange;

					// 标准差计算
					var validReadings = testingData.Select(arr => arr[sample]).Where(x => !excludeValue.Contains(x));
					// The population form divides the squared deviations by the valid count n and
					// the sample form below divides by n−1; readings 100 and 104 (mean 102) give 2
					// and about 2.83.
					item.PopulationStdDev = Math.Sqrt(validReadings.Average(x => Math.Pow(x - item.ValidDataMean, 2)));
					item.SampleStdDev = Math.Sqrt(validReadings.Sum(x => Math.Pow(x - item.ValidDataMean, 2)) / (item.FrequencyOfValidData - 1));

					// 极差统计
					item.InRangeCount_50mm = testingData.Where(arr => !excludeValue.Contains(arr[sample]))
											 .Count(arr => Math.Abs(arr[sample] - item.Actualrange) > 50);
					// Both ratios are percentages of TestCount rounded to two decimals, so 3 out
					// of 200 gives 1.5.
					item.InRangeRatio_50mm = Math.Round((double)item.InRangeCount_50mm / TestCount * 100, 2);
					item.OutlierCount = testingData.Count(arr => excludeValue.Contains(arr[sample]));
					item.OutlierRatio = Math.Round((double)item.OutlierCount / TestCount * 100, 2);
				}
			}
		}

		public int ProductTestSelected
		{
			get => productTestSelected;
            set
            {
				productTestSelected = value;
				RaisePropertyChanged("ProductTestSelected");
            }
        }

		public ObservableCollection<FinishedProductTestModel> M1FinishedProductTestModels 
		{ 
			get => m1FinishedProductTestModels;
			set
			{
				m1FinishedProductTestModels = value;
				RaisePropertyChanged("M1FinishedProductTestModels");
			}
		}
		public ObservableCollection<FinishedProductTestModel> M3FinishedProductTestModels
		{
			get => m3FinishedProductTestModels;
			set
			{
				m3FinishedProductTestModels = value;
				RaisePropertyChanged("M3FinishedProductTestModels");
			}
		}

		/// <summary>
		/// Returns the measured distances used as the fit's X values, read from fitScanDistances at
		/// fixed angles. Position i pairs with position i of GetFittedDataY, so both methods must
		/// keep the same length and order.
		/// </summary>
		private double[] GetFittedDataX()
		{
			if (LidarType == ProductTypeEnum.LS01)
			{
				double[] angles = new double[] { 153, 126, 112, 101, 93 };
				double[] measured = new double[angles.Length];
				for (int i = 0; i < angles.Length; i++)
				{
					// Each angle maps to an index the same way as in ProductTest: 153 gives
					// 396, 93 gives 276.
					measured[i] = fitScanDistances[(int)((angles[i] + 45) * 2)];
				}
				return measured;
			}
			else
			{
				// Types other than LS01 add angle 195 (index 480), which pairs with the 500
				// reference distance.
				double[] angles = new double[] { 195, 153, 126, 112, 101, 93 };
				double[] measured = new double[angles.Length];
				for (int i = 0; i < angles.Length; i++)
				{
					measured[i] = fitScanDistances[(int)((angles[i] + 45) * 2)];
				}
				return measured;
			}
		}

		private double[] GetFittedDataY()
		{
			if (LidarType == ProductTypeEnum.LS01)
			{
				return new double[] { 1000, 2000, 3000, 4000, 5000 };
			}
			else
			{
				return new double[] { 500, 1000, 2000, 3000, 4000, 5000 };
			}
		}

		/// <summary>
		/// Fits reference distance = Slope × measured distance + Intercept and stores
		/// goodness-of-fit metrics on matchingModel. It then updates the fitting parameters
		/// selected by flag and writes them to the device, returning true only if both the read and
		/// the write succeed.
		/// </summary>
		private bool LinearFitting(MatchingModel matchingModel, bool flag)
		{
			//存储真实距离
			double[] actualDistances = GetFittedDataX();
			double[] expectedDistances = GetFittedDataY();

			//计算k真实距离=k*采集距离+b
			var k = Fit.Line(actualDistances, expectedDistances);//k真实距离，线性回归
			//1. 从 k 结果中提取关键参数
			matchingModel.Slope = k.Item2;             // 线性方程的斜率 k（Y=kX + 截距）
			matchingModel.Intercept = k.Item1;         // 线性方程的截距 b（Y=kX + b）
			matchingModel.RSquared = Math.Round(MathNet.Numerics.GoodnessOfFit.RSquared // 决定系数 R²（0-1，越接近 1 拟合越好）
							 (actualDistances, expectedDistances), 6);
			// These fields serve as running sums in the loop and are turned into means afterwards,
			// so they must start at zero on every call.
			matchingModel.MAE = 0.0;
			matchingModel.MAPE = 0.0;
			matchingModel.MSE = 0.0;
			matchingModel.SMAPE = 0.0;
			for (int i = 0; i < actualDistances.Length; i++)
			{
				double predicted = matchingModel.Slope * actualDistances[i] + matchingModel.Intercept;
				// With reference 1000 and prediction 990, this pass adds 10 to MAE, 0.01 to MAPE,
				// 100 to MSE and 10/995 ≈ 0.01005 to SMAPE.
				var ae = Math.Abs(expectedDistances[i] - (predicted));
				matchingModel.MAE += ae;
				if (expectedDistances[i] != 0)
					matchingModel.MAPE += Math.Abs((expectedDistances[i] - (predicted)) / expectedDistances[i]);
				var se = (expectedDistances[i] - (predicted));
				matchingModel.MSE += se * se;
				double denominator = (Math.Abs(expectedDistances[i]) + Math.Abs(predicted)) / 2.0;
				if (denominator != 0)
				{
					matchingModel.SMAPE += Math.Abs(expectedDistances[i] - (predicted)) / denominator;
				}
			}
			matchingModel.MAE = Math.Round(matchingModel.MAE / actualDistances.Length, 4);
			// MAPE and SMAPE are scaled to percent, and RMSE takes the square root of the MSE
			// after it has been rounded.
			matchingModel.MAPE = Math.Round((matchingModel.MAPE / actualDistances.Length)*100, 4);
			matchingModel.MSE = Math.Round(matchingModel.MSE / actualDistances.Length,4);
			matchingModel.RMSE = Math.Round(Math.Sqrt(matchingModel.MSE), 4);
			matchingModel.SMAPE = Math.Round((matchingModel.SMAPE / actualDistances.Length)*100, 4);

			// A negative intercept prints its own minus sign, so '+' is inserted only for positive
			// values.
			if (matchingModel.Intercept > 0)
			{
				matchingModel.LinearEquation = $"Y={matchingModel.Slope}X+{matchingModel.Intercept}";
			}
			else
			{
				matchingModel.LinearEquation = $"Y={matchingModel.Slope}X{matchingModel.Intercept}";
			}
			// The current parameters are read before any field changes, so a failed read leaves
			// both models untouched and returns false.
			if (ReadFITTINGPARAMETER(flag))
			{
				if (flag)
				{
					FittingModel.RangingOriginalTimeLimits1 = 5;
					FittingModel.RangingOriginalTimeLimits2 = 5.15;
					// The casts truncate toward zero, so slope 1.023456 becomes 1.0234 and
					// intercept −12.37 becomes −12.3.
					FittingModel.BOUND_LINEAR_K_VALUE = (int)(matchingModel.Slope * 10000) / 10000.0;
					FittingModel.BOUND_LINEAR_B_VALUE = (int)(matchingModel.Intercept * 10) / 10.0;
				}
				else
				{
					FittingModelM3.RangingOriginalTimeLimits1 = 5;
					FittingModelM3.RangingOriginalTimeLimits2 = 5.15;
					FittingModelM3.BOUND_LINEAR_K_VALUE = (int)(matchingModel.Slope * 10000) / 10000.0;
					FittingModelM3.BOUND_LINEAR_B_VALUE = (int)(matchingModel.Intercept * 10) / 10.0;
				}
				FittingProgress = 0;
				//将修改参数后的数据写入雷达相应寄存器
				if (WriteFITTINGPARAMETER(flag)) return true;
				else return false;
			}
			else
				return false;
		}

        /// <summary>
        /// Holds four double values per result and has no logic of its own.
        /// </summary>
        public class ResultStatistic
		{
			public double Stat;
			public double SetAgc;
			public double RawDistance;
			public double FitDistance;
		}


		public BaseCommand LogClearCommand
		{
			get
			{
				// The command is created on first access and reused after that, so every binding
				// gets the same instance.
				if (logClearCommand == null)
					logClearCommand = new BaseCommand(o =>
					{
						LogLines.Clear();
					});
				return logClearCommand;
			}
		}


		public ObservableCollection<LineDataPoint> MovingAverageSpeed
        {
			get => movingAverageSpeed;
            set
            {
				movingAverageSpeed = value;
				RaisePropertyChanged("MovingAverageSpeed");
            }
        }

		/// <summary>
		/// Returns a task that completes when the process exits, without blocking the caller.
		/// </summary>
		public Task WaitForExitAsync(Process process)
		{
			var tcs = new TaskCompletionSource<object>();
			// Exited fires only when EnableRaisingEvents is set. The handler is attached before
			// HasExited is checked so that an exit in between is not missed, and TrySetResult lets
			// both paths run without error.
			process.EnableRaisingEvents = true;
			process.Exited += (sender, args) => tcs.TrySetResult(null);
			if (process.HasExited)
				tcs.TrySetResult(null);
			return tcs.Task;
		}

        public Visibility ItemControlVisibility
		{
            get => itemControlVisibility;
			set
			{
				itemControlVisibility = value;
				RaisePropertyChanged("ItemControlVisibility");
			}
        }

        //初始化
        private void Initialize(object o)
		{
			// Sets default UI parameter values; any exception, such as FindResource failing on a
			// missing Company key, is logged instead of thrown.
			try
			{
				//参数对接
				Title = $"{Application.Current?.FindResource("Company").ToString()}     V{Application.ResourceAssembly.GetName().Version.ToString()}";
				Frequency = 200;
				Output1Check = true;
				Output2Check = true;
				Output3Check = true;
				Output4Check = true;
				ProductType = 1;
				ResponseTime = 0;
				RecoveryTime = 0;
				OSSD1 = 1;
				OSSD2 = 1;
				RunningMode = 0;
				CascadeInput = 1;
				ApplicationType = 0;
				Aux1 = 1;
				PassWord = "1234";
				ObjectSizeLimit1 = "120";
				ObjectSizeLimit2 = "30";
				DetectionOfBlindZoneDistanceLimits = "200";
				Temperature = 25;
				Scale = 90;
				VBR = 180;
			}
			catch (Exception e)
			{
				ReadAndWritetxt.Instance.Debug(e.ToString());
			}
		}


		//左上角中文廋缩写
		private void SwitchToChinese(object o)
		{
			//将共享域中的语言标识通过ReadWrite传递进注册表，供开机自进使用
			ReadWrite.Registry_Set("language", "chinese");
			//创建一个索引值集合，用于存储当前程序的资源字典，资源字典存储不同语言资源
			List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
			//再循环当前程序合并的资源字典，存储到集合中
			foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
			{
				dictionaryList.Add(dictionary);
			}
			//通过循环字典集合获取目标字典类型
			string requestedCulture = $"资源\\zh-cn.xaml";
			ResourceDictionary resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
			//删除当前字典类型，然后再添加获取的字典类型，这样客户端才会重新加载新的字典，从而改变客户端的语言类型
			Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
			// Adding the dictionary last matters because WPF resolves duplicate keys from the last
			// merged dictionary, so the re-added language wins.
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
			// The title is rebuilt after the swap so that Company is read from the newly added
			// dictionary.
			Title = $"{Application.Current?.FindResource("Company").ToString()}     V{Application.ResourceAssembly.GetName().Version.ToString()}";
		}

		//左上角英文廋缩写
		private void SwitchToEnglish(object o)
		{
			//将共享域中的语言标识通过ReadWrite传递进注册表，供开机自进使用
			ReadWrite.Registry_Set("language", "english");
			//创建一个索引值集合，用于存储当前程序的资源字典，资源字典存储不同语言资源
			List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
			//再循环当前程序合并的资源字典，存储到集合中
			foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
			{
				dictionaryList.Add(dictionary);
			}
			//通过循环字典集合获取目标字典类型
			string requestedCulture = $"资源\\en-us.xaml";
			// FirstOrDefault compares Source paths exactly, so the string must match the path used
			// when the dictionary was merged.
			ResourceDictionary resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Equals(requestedCulture));
			//删除当前字典类型，然后再添加获取的字典类型，这样客户端才会重新加载新的字典，从而改变客户端的语言类型
			Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
			Title = $"{Application.Current?.FindResource("Company").ToString()}     V{Application.ResourceAssembly.GetName().Version.ToString()}";
		}


		/// <summary>
		/// Runs arp for one address and returns the first MAC-like text in its output, uppercased,
		/// or a short status string on failure. Every exception is caught, so callers must tell a
		/// MAC from status text by its format.
		/// </summary>
		public async Task<string> GetMacAddressTextAsync(IPAddress ip)
		{
			try
			{
				var psi = new ProcessStartInfo("arp", $"-a {ip}")
				{
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					CreateNoWindow = true
				};

				using var process = new Process { StartInfo = psi };
				process.Start();

				// Both streams are read before waiting for exit so that the child cannot stall on
				// a full output pipe.
				var outputTask = process.StandardOutput.ReadToEndAsync();
				var errorTask = process.StandardError.ReadToEndAsync();

				await WaitForExitAsync(process).ConfigureAwait(false);
				var error = await errorTask.ConfigureAwait(false);
				// Any stderr text is returned in place of the output, even if a MAC was printed.
				if (!string.IsNullOrEmpty(error)) return $"错误: {error.Trim()}";

				var output = await outputTask.ConfigureAwait(false);
				// Matches six hex pairs joined by ':' or '-', so 00-0a-dc-12-34-56 becomes
				// 00-0A-DC-12-34-56.
				var match = Regex.Match(output, @"([0-9A-Fa-f]{2}[:-]){5}([0-9A-Fa-f]{2})", RegexOptions.IgnoreCase);
				return match.Success ? match.Value.ToUpper() : "未知";
			}
			catch (Win32Exception) { return "无访问权限"; }
			catch (InvalidOperationException) { return "进程错误"; }
			catch { return "未知错误"; }
		}

		/// <summary>
		/// Lists the devices on the selected interface's subnet whose MAC starts with 00-0A-DC,
		/// then shows how many were found.
		/// </summary>
		private async void ScanDevices()
		{
			var nic = default(NetworkInterface);
			// The interface list is read on the UI thread. After the ConfigureAwait(false) awaits,
			// the method continues on pool threads, so ScanResults is updated through the
			// dispatcher further down.
			Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				nic = NetworkInterfaces[NetworkSelectedIndex];
			}));
			try
			{
				//获取IP段
				var networkInfo = GetLocalNetworkInfo(nic);
				if (networkInfo.Item1 == null || networkInfo.Item2 == null)
				{
					MessageBox.Show(Application.Current?.FindResource("UnableToObtainNetworkInformationPleaseCheckYourNetworkConnection"));
					return;
				}

				//生成IP列表
				var ipList = GenerateIPRange(networkInfo.Item1, networkInfo.Item2);
				//ping扫描在线IP，然后arp 获取mac地址
				var activeIPs = await ScanActiveIPs(ipList).ConfigureAwait(false);
				var macTasks = new Task<string>[activeIPs.Count];
				for (int i = 0; i < activeIPs.Count; i++)
				{
					// All arp lookups start at once and are awaited together, and result[i] lines
					// up with activeIPs[i].
					macTasks[i] = GetMacAddressTextAsync(activeIPs[i]);
				}
				int deviceCount = 0;
				var result = await Task.WhenAll(macTasks).ConfigureAwait(false);
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					for (int i = 0; i < activeIPs.Count; i++)
					{
						// Only dash-separated MACs pass this check; colon-separated text never
						// splits into six parts on '-'.
						if ((result[i].Split('-')) != null && result[i].Split('-').Length == 6 && result[i].Split('-')[0] == "00" && result[i].Split('-')[1] == "0A" && result[i].Split('-')[2] == "DC")
						{
							deviceCount++;
							ScanResults.Add(new ScanResult { Ip = activeIPs[i].ToString(), Mac = result[i], Status = Application.Current?.FindResource("Online").ToString() });
						}
					}
				}));
				// Dispatcher.Invoke is synchronous, so deviceCount is final by the time it is
				// formatted here.
				MessageBox.Show(string.Format(Application.Current?.FindResource("ScanToNDevices").ToString(), deviceCount));
			}
			catch (Exception)
			{
				// An async void method has no caller to receive the exception, so it is shown here.
				MessageBox.Warning(Application.Current?.FindResource("NetworkCardSettingError"));
			}
		}
	}
}
