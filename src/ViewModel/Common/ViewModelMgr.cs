namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// Holds the view models the parameterless MainWindow() takes (the light-curtain line of MainWindow.LightCurtain.cs).
    /// </summary>
    public class ViewModelMgr
    {
        public static ViewModelMgr Instance { get; } = new ViewModelMgr();

        private readonly ViewManageVM lightCurtainManageVM = new ViewManageVM();

        internal MainViewModel MainVM { get; } = new MainViewModel();

        public LightFaultWindowVM LightFaultVM { get; } = new LightFaultWindowVM();

        /// <summary>
        /// The manager view model for the given kind; lightCurtainManage is the only kind.
        /// </summary>
        public object GetMgrVM(lightmgrvm mgr)
        {
            return lightCurtainManageVM;
        }
    }
}
