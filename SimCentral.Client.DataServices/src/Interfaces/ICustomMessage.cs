/*
 * A sim object that pairs a named condition expression with a message text, a severity and its
 * choices, a tooltip and an error flag.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICustomMessage : ISimObject
    {

        string ConditionName { get; set; }

        string Expression { get; set; }

        bool HasError { get; set; }

        string Message { get; set; }

        string Severity { get; set; }

        string SeverityChoices { get; set; }

        string Tooltip { get; set; }
    }
}
