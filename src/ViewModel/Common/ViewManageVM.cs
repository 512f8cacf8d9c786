namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// View model of the light-curtain manager (MainWindow.CurrentManageVM); the code reads none of its members.
    /// </summary>
    public class ViewManageVM : NotificationObject
    {
    }
}
