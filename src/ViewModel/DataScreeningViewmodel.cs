/*
 * Filters stored scan records for display. A date range picks rows from LS01Context, the rows are
 * paged 100 at a time, and each row's space-separated Data values are sampled between two angles
 * at a chosen resolution. A row goes into ScanDatas, with Data cut down to the sampled values,
 * when at least one sample lies between Minnum and Maxnum. Select runs the query directly, while
 * PageUpdatedCmd starts a Task that calls SelectData, which moves the work onto the UI dispatcher.
 * Both read PageIndex and update MaxPageCount, so they share paging state.
 */
using IXRALIN.Model;
using IXRALIN.ViewModel.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXRALIN.ViewModel
{
    public class DataScreeningViewmodel:NotificationObject
    {
        public DataScreeningViewmodel()
        {
            // The defaults cover today from 00:00:00.001 to 23:59:59.999, with inclusive ends. A
            // record stamped exactly at today's midnight is therefore left out.
            StartDate = DateTime.Today.Date.AddHours(0).AddMilliseconds(1);
            EndDate = DateTime.Today.Date.AddDays(1).AddMilliseconds(-1);
            // A resolution of 0.5 gives an index step of 1, and page 1 skips no rows.
            AnglesResolution = 0.5;
            PageIndex = 1;
        }
        private DateTime startDate;

        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; RaisePropertyChanged("StartDate"); }
        }
        private DateTime endDate;

        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; RaisePropertyChanged("EndDate"); }
        }

        private double selectInitialAngle;

        public double SelectInitialAngle
        {
            get { return selectInitialAngle; }
            set { selectInitialAngle = value; RaisePropertyChanged("SelectInitialAngle"); }
        }
        private double selectTerminationAngle;

        public double SelectTerminationAngle
        {
            get { return selectTerminationAngle; }
            set { selectTerminationAngle = value; RaisePropertyChanged("SelectTerminationAngle"); }
        }
        private double anglesResolution;

        public double AnglesResolution
        {
            get { return anglesResolution; }
            set { anglesResolution = value; RaisePropertyChanged("AnglesResolution"); }
        }

        private int maxPageCount;

        /// <summary>
        /// 数据总页数
        /// </summary>
        public int MaxPageCount
        {
            get { return maxPageCount; }
            set { maxPageCount = value; RaisePropertyChanged("MaxPageCount"); }
        }


        private int pageIndex;
        /// <summary>
        /// 当前数据页
        /// </summary>
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; RaisePropertyChanged("PageIndex"); }
        }


        BaseCommand pageUpdatedCmd;
        /// <summary>
        /// 分页改变
        /// </summary>
        public BaseCommand PageUpdatedCmd
        {
            get
            {
                if (pageUpdatedCmd == null)
                {
                    pageUpdatedCmd = new BaseCommand((o) =>
                    {
                        // Waits 100 ms inside a started Task, then runs SelectData. Any exception
                        // it throws is shown as a warning.
                        new System.Threading.Tasks.Task(() =>
                        {
                            System.Threading.Thread.Sleep(100);
                            try
                            {
                                SelectData();
                            }
                            catch (Exception ex)
                            {
                                IXRALIN.资源.MessageBox.Warning(ex.Message);
                            }
                        }).Start();
                    });
                }
                return pageUpdatedCmd;
            }
        }

        private void SelectData()
        {
            // The query and the list update both run through the dispatcher, so the bound
            // ScanDatas changes on the UI thread. When Application.Current is null, the ?. skips
            // everything and no result appears.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                this.ScanDatas.Clear();
                List<ScanData> list = new List<ScanData>();
                using (LS01Context dbContext = new LS01Context())
                {
                    DateTime startDateTime = StartDate;
                    DateTime endDateTime = EndDate;
                    // Every row is loaded into memory, and each row's DateTime text is parsed in
                    // both comparisons. Text that DateTime.Parse cannot read throws
                    // FormatException.
                    var source = dbContext.ScanData.ToList();
                    // Pages hold 100 rows, so PageIndex 3 skips 200 rows and takes the next 100.
                    // Paging happens before the value test below, so a page can show fewer than
                    // 100 rows.
                    list = source.Where(e => DateTime.Parse(e.DateTime) >= startDateTime && DateTime.Parse(e.DateTime) <= endDateTime).Skip((PageIndex - 1)!=0?((PageIndex - 1)*100):0).Take(100).ToList();
                    // Counts only date matches. For example, 250 matches give Ceiling(2.5) = 3
                    // pages, and no matches give 0.
                    MaxPageCount = (int)Math.Ceiling(source.Count(e => DateTime.Parse(e.DateTime) >= startDateTime && DateTime.Parse(e.DateTime) <= endDateTime) / (double)100);
                }
                // Angles map to indexes as (angle + 45) / 0.5. So -45 gives 0, 0 gives 90, and
                // 10.3 gives 110.6, which the cast truncates to 110.
                var startIndex = (int)((SelectInitialAngle + 45) / 0.5);
                var endIndex = (int)((SelectTerminationAngle + 45) / 0.5);
                // A resolution of 1.0 gives a step of 2 indexes. Anything below 1.0, such as 0.3
                // which casts to 0, is raised to 1 so the loop always advances.
                var indexStep = Math.Max(1, (int)(AnglesResolution / 0.5));
                var data = string.Empty;
                string[] values = null;
                bool inRange = false;
                for (int i = 0; i < list.Count; i++)
                {
                    string s = list[i].Data;
                    data = string.Empty;
                    values = s.Split(' ');
                    inRange = false;
                    // Both angle ends are inclusive. An index past the last value throws
                    // IndexOutOfRangeException, and a non-integer value makes Convert.ToInt32
                    // throw.
                    for (int j = startIndex; j <= endIndex; j += indexStep)
                    {
                        if(Convert.ToInt32(values[j]) <= Maxnum && Convert.ToInt32(values[j]) >= Minnum)
                        {
                            inRange = true;
                        }
                        // Each sampled value is followed by a space, so the rebuilt Data ends with
                        // a trailing space.
                        data += values[j] + ' ';
                    }
                    if (inRange)
                    {
                        // Only the loaded object changes. The context was disposed above, so the
                        // stored row keeps its full Data.
                        list[i].Data = data;
                        this.ScanDatas.Add(list[i]);
                    }
                }
                IXRALIN.资源.MessageBox.Success("筛选成功!");
            });

        }

        /// <summary>
        /// The bounds are inclusive and start at 0, so until they are set, only samples equal to 0
        /// keep a row.
        /// </summary>
        private int minnum;

        public int Minnum
        {
            get { return minnum; }
            set { minnum = value; RaisePropertyChanged("Minnum"); }
        }

        private int maxnum;
        public int Maxnum
        {
            get { return maxnum; }
            set { maxnum = value; RaisePropertyChanged("Maxnum"); }
        }

        /// <summary>
        /// Filled with Clear and Add rather than replaced, so the bound collection stays the same
        /// instance.
        /// </summary>
        private ObservableCollection<ScanData> scanDatas = new ObservableCollection<Model.ScanData>();
        public ObservableCollection<ScanData> ScanDatas
        {
            get { return scanDatas; }
            set { scanDatas = value; RaisePropertyChanged("ScanDatas"); }
        }

        private Common.BaseCommand select;

        public Common.BaseCommand Select
        {
            get
            {
                if(select == null)
                {
                    select = new BaseCommand((o) =>
                    {
                        // A record or an angle outside its data is reported, as on a page change.
                        try
                        {
                            // Does the same filtering as SelectData, but on the caller's thread
                            // and without the 100 ms wait; only the success message goes through
                            // the dispatcher.
                            this.ScanDatas.Clear();
                            List<ScanData> list = new List<ScanData>();
                            using (LS01Context dbContext = new LS01Context())
                            {
                                DateTime startDateTime = StartDate;
                                DateTime endDateTime = EndDate;
                                var source = dbContext.ScanData.ToList();
                                list = source.Where(e => DateTime.Parse(e.DateTime) >= startDateTime && DateTime.Parse(e.DateTime) <= endDateTime).Skip((PageIndex - 1) != 0 ? ((PageIndex - 1) * 100) : 0).Take(100).ToList();
                                MaxPageCount = (int)Math.Ceiling(source.Count(e => DateTime.Parse(e.DateTime) >= startDateTime && DateTime.Parse(e.DateTime) <= endDateTime) / (double)100);
                            }
                            var startIndex = (int)((SelectInitialAngle + 45) / 0.5);
                            var endIndex = (int)((SelectTerminationAngle + 45) / 0.5);
                            var indexStep = Math.Max(1, (int)(AnglesResolution / 0.5));
                            var data = string.Empty;
                            string[] values = null;
                            bool inRange = false;
                            for (int i = 0; i < list.Count; i++)
                            {
                                string s = list[i].Data;
                                data = string.Empty;
                                values = s.Split(' ');
                                inRange = false;
                                for (int j = startIndex; j <= endIndex; j += indexStep)
                                {
                                    if (Convert.ToInt32(values[j]) <= Maxnum && Convert.ToInt32(values[j]) >= Minnum)
                                    {
                                        inRange = true;
                                    }
                                    data += values[j] + ' ';
                                }
                                if (inRange)
                                {
                                    list[i].Data = data;
                                    this.ScanDatas.Add(list[i]);
                                }
                            }
                            Application.Current?.Dispatcher.Invoke(() =>
                            {
                                IXRALIN.资源.MessageBox.Success("筛选成功!");
                            });
                        }
                        catch (Exception ex)
                        {
                            IXRALIN.资源.MessageBox.Warning(ex.Message);
                        }
                    });
                }
                return select;
            }
        }
    }
}
