using IXRALIN.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IXRALIN
{
    /// <summary>
    /// Edits an evaluation point's angle and actual distance on a copy. OK with valid input hands
    /// the copy back through action with its ID unchanged; the caller replaces the point by ID.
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
