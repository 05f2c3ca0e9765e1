namespace SimCentral.Client.Shared.Converters
{
    public class SingleToMultilineConverter
    {
    }
}
