/*
 * Enumerates flowsheet equation actions and whether an equation is shown by name or by formula.
 */
namespace SimCentral.Client.Shared.EventAggregation
{
    public enum FlowsheetEquationAction
    {
        AddByName,
        AddByFormula,
        Delete,
        ShowHeader,
        ShowNameAndFormula,
        Collapse,
        Add,
        Update
    }

    public enum FlowsheetEquationShowOptions
    {
        Name,
        Formula
    }
}
