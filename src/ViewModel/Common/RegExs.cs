namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 正则表达式. Only named by a using static in MainWindow.10.xaml.cs; no member is used.
    /// </summary>
    public static class RegExs
    {
    }
}
