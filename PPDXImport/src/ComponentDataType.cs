using TDMAccess;

namespace PPDXImport
{
    /// <summary>
    /// The groups of a component's constants that the import reads and writes, numbered as the
    /// library numbers them (PureComponentData.PureCompDataType).
    /// </summary>
    enum ComponentDataType
    {
        critical = PureComponentData.PureCompDataType.CRITICAL,
        @fixed = PureComponentData.PureCompDataType.FIXED,
        heatFormn = PureComponentData.PureCompDataType.HEATFORMN,
        molConst = PureComponentData.PureCompDataType.MOLCONST,
        otherProp = PureComponentData.PureCompDataType.OTHERPROP
    }
}
