namespace SimCentral.Client.Shared.EventAggregation
{
    /// <summary>
    /// Published on the message bus when a flowsheet equation is to be shown, added, removed or
    /// collapsed on its flowsheet: the simulation, the equation's name and the action.
    /// </summary>
    public class FlowsheetEquationMessage
    {
        public FlowsheetEquationMessage(string simName, string name, FlowsheetEquationAction action)
        {
            this.SimName = simName;
            this.Name = name;
            this.Action = action;
        }

        public string SimName { get; }

        public string Name { get; }

        public FlowsheetEquationAction Action { get; }
    }
}
