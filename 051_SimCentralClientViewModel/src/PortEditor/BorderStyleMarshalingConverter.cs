namespace SimCentral.Client.ViewModel.PortEditor
{
    public class BorderStyleMarshalingConverter
    {
    }
}
