using IXRALIN.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN
{
    /// <summary>
    /// 修改一个评估点的角度和实际距离。编辑的是副本，点“OK”且输入合法时才通过 action 交回调用方，
    /// 序号不变，调用方按序号替换原来的点。
    /// </summary>
    public partial class AddEvaluationPoint : Window
    {
        public Action<EvaluationPoint> action;

        private EvaluationPoint evaluationPoint;

        public AddEvaluationPoint(EvaluationPoint point)
        {
            InitializeComponent();
            evaluationPoint = new EvaluationPoint()
            {
                ID = point.ID,
                Angle = point.Angle,
                Actual = point.Actual,
            };
            DataContext = evaluationPoint;
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(Angle) || Validation.GetHasError(Actual))
            {
                资源.MessageBox.Show(this.FindResource("TheFormatOfTheInputIsIncorrect"));
                return;
            }
            action?.Invoke(evaluationPoint);
            Close();
        }
    }
}
