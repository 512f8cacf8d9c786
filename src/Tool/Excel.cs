using System.Collections.ObjectModel;
using System.IO;
using IXRALIN.Model;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace IXRALIN.Tool
{
    /// <summary>
    /// 拟合数据导出 to an .xlsx file.
    /// </summary>
    public class Excel
    {
        /// <summary>
        /// Writes the SF_V2 fitting samples and the fit to fileName, replacing the file. Sheet
        /// "拟合数据" has one row per sample, in the column order of the .FD files (Rtrue, Rraw,
        /// Echo_Pulse_Height_Time, DefferenceValue, AbsDev); sheet "拟合参数" has the two time limits
        /// and, per region 1–4, K, B and R². A file that cannot be written throws.
        /// </summary>
        public void CreateWorkbook(string fileName, ObservableCollection<SF_V2_Fitting_Data> datas, FittingModel fittingModel)
        {
            IWorkbook workbook = new XSSFWorkbook();

            ISheet dataSheet = workbook.CreateSheet("拟合数据");
            SetRow(dataSheet.CreateRow(0), "Rtrue", "Rraw", "Echo_Pulse_Height_Time", "DefferenceValue", "AbsDev");
            for (int i = 0; i < datas.Count; i++)
            {
                SetRow(dataSheet.CreateRow(i + 1), datas[i].Rtrue, datas[i].Rraw, datas[i].Echo_Pulse_Height_Time, datas[i].DefferenceValue, datas[i].AbsDev);
            }

            ISheet fitSheet = workbook.CreateSheet("拟合参数");
            SetRow(fitSheet.CreateRow(0), "RangingOriginalTimeLimits1", fittingModel.RangingOriginalTimeLimits1);
            SetRow(fitSheet.CreateRow(1), "RangingOriginalTimeLimits2", fittingModel.RangingOriginalTimeLimits2);
            SetRow(fitSheet.CreateRow(2), "", "K", "B", "R²");
            SetRow(fitSheet.CreateRow(3), "区域1", fittingModel.BOUND_LINEAR_K_VALUE, fittingModel.BOUND_LINEAR_B_VALUE, fittingModel.R1);
            SetRow(fitSheet.CreateRow(4), "区域2", fittingModel.BOUND_LINEAR_K_VALUE2, fittingModel.BOUND_LINEAR_B_VALUE2, fittingModel.R2);
            SetRow(fitSheet.CreateRow(5), "区域3", fittingModel.BOUND_LINEAR_K_VALUE3, fittingModel.BOUND_LINEAR_B_VALUE3, fittingModel.R3);
            SetRow(fitSheet.CreateRow(6), "区域4", fittingModel.BOUND_LINEAR_K_VALUE4, fittingModel.BOUND_LINEAR_B_VALUE4, fittingModel.R4);

            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        private static void SetRow(IRow row, params object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                ICell cell = row.CreateCell(i);
                if (values[i] is string text)
                {
                    cell.SetCellValue(text);
                }
                else
                {
                    cell.SetCellValue(System.Convert.ToDouble(values[i]));
                }
            }
        }
    }
}
