/*
 * Names the canvas modes; values follow declaration order from mobile = 0 to Ruler = 13, so
 * inserting a member renumbers the rest.
 */
namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 画布当前操作：移动画布、画各种图形（Cancel* 为挖去该图形）或测距
    /// </summary>
    public enum Operation
    {
        mobile,
        Line,
        CancelLine,
        rectangular,
        CancelRectangular,
        circle,
        CancelCircle,
        polygon,
        CancelPolygon,
        Curve,
        CancelCurve,
        Sector,
        CancelSector,
        Ruler,
    }
}
