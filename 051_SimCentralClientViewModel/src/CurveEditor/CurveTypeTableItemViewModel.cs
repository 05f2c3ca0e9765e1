namespace SimCentral.Client.ViewModel.CurveEditor
{
    public class CurveTypeTableItemViewModel
    {
    }
}
