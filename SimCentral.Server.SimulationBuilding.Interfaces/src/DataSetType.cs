/*
 * Three data set kinds numbered from 1, so default(DataSetType) is zero and matches none of them.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public enum DataSetType
    {
        Fast = 1,
        Medium = 2,
        Slow = 3,
        DynamicDataSet = Fast,
        ThresholdDataSet = Medium,
        StaticDataSet = Slow,
        Latest = Fast,
        LastResetPoint = Medium,
        AutoprintLog = Slow
    }
}
