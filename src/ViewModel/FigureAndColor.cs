/*
 * Groups a DrawRegion value with a list of curve entries, each holding a boolean flag and a list
 * of polar coordinates. Both classes only store what they are given, and their constructors keep
 * the passed list references, so callers share those lists.
 */
using IXRALIN.ViewModel.Common;
using System.Collections.Generic;

namespace IXRALIN.ViewModel
{
    class FigureAndColor
    {
        DrawRegion flag;
        List<GraphicsAndOperations> arrayList;
        public FigureAndColor(DrawRegion flag, List<GraphicsAndOperations> arrayList)
        {
            this.flag = flag;
            this.arrayList = arrayList;
        }

        public DrawRegion Flag { get => flag; set => flag = value; }
        public List<GraphicsAndOperations> ArrayList { get => arrayList; set => arrayList = value; }
    }

    /// <summary>
    /// 图形曲线抽象的描述类
    /// </summary>
    public class GraphicsAndOperations
    {
        public bool Operation { get; set; }
        public System.Collections.Generic.List<PolarCoordinates> PolarCoordinatesList { get; set; }

        public GraphicsAndOperations(bool operation, List<PolarCoordinates> polarCoordinatesList)
        {
            Operation = operation;
            PolarCoordinatesList = polarCoordinatesList;
        }

        /// <summary>
        /// Leaves Operation false and PolarCoordinatesList null until they are set.
        /// </summary>
        public GraphicsAndOperations()
        {

        }
    }
}
