namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// Kinds of manager view model ViewModelMgr.GetMgrVM hands out.
    /// </summary>
    public enum lightmgrvm
    {
        lightCurtainManage
    }
}
