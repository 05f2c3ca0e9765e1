namespace SimCentral.Client.DataServices.Interfaces.Print
{
    public interface IPrintInfo
    {
    }
}
