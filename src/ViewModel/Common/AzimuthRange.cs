using System.Collections.Generic;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 方位角范围
    /// </summary>
    public static class AzimuthRange
    {
        /// <summary>
        /// The azimuths from start to end, both included when end lies on the grid, step apart:
        /// (10, 11, 0.25) gives 10, 10.25 … 11. Each value is start + i·step, so no rounding
        /// error builds up; the small margin keeps an end that lies on the grid despite rounding.
        /// Nothing when end is below start.
        /// </summary>
        public static IEnumerable<double> Range(double start, double end, double step)
        {
            for (int i = 0; start + i * step <= end + 1e-9; i++)
            {
                yield return start + i * step;
            }
        }
    }
}
