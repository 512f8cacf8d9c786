namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// 雷达产品类型
    /// </summary>
    public enum ProductTypeEnum
    {
        Basics,
        Basic,
        BasicsMIMO,
        AGV,
        FunctionalSafety,
        IXRALIN_SF_V2,
        // One product under two names: detection sets LS01_SF_V2 (device type 0x0102) while the
        // zone, configuration and fitting code tests IXRALIN_SF_V2, so both must be equal.
        LS01_SF_V2 = IXRALIN_SF_V2,
        LS01_DOTOA,
        LS01,
    }
}
