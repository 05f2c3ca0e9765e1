/*
 * Lists two light-ends basis values, volume and weight, whose names are lowercase.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public enum LightEndsBasisTypes
    {
        volume,
        weight
    }
}
