/*
 * Shows one evaluation point read-only by making it the window's DataContext for its bindings.
 */
using IXRALIN.Model;
using System.Windows;

namespace IXRALIN
{
    /// <summary>
    /// 显示 CalculationData 算出的一个评估点的统计结果（只读）。
    /// </summary>
    public partial class Query : Window
    {
        public Query(EvaluationPoint evaluationPoint)
        {
            InitializeComponent();
            DataContext = evaluationPoint;
        }
    }
}
