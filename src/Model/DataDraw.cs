namespace IXRALIN.Model
{
    /// <summary>
    /// Handler NumericalPlotting calls with a shape the user entered (DrawLineEvent,
    /// DrawRectangleEvent, DrawCricleEvent or DrawPolygonEvent).
    /// </summary>
    public delegate void DataDraw<T>(object sender, T e);

    /// <summary>
    /// Handler NumericalPlotting calls when it is closing.
    /// </summary>
    public delegate void Close();
}
