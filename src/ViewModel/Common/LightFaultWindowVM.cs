namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// View model of the light-curtain fault window (MainWindow.LightFaultWindowVM); the code reads none of its members.
    /// </summary>
    public class LightFaultWindowVM : NotificationObject
    {
    }
}
