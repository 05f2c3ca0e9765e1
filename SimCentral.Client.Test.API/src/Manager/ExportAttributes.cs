using System;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Marks a manager method as a command scripts call, with its help text; like the other export
    /// attributes it only annotates the source.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute(string name = "", string helpText = null, bool simulationNameRequired = false)
        {
        }
    }

    /// <summary>
    /// A command's parameter: its default value, help text and the pipeline property it is taken
    /// from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class ExportParameterAttribute : Attribute
    {
        public ExportParameterAttribute(string defaultParameterValue = null, string helpText = null)
        {
        }

        public string pipelineProperty { get; set; }
    }

    /// <summary>
    /// Marks a manager method as the command of the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportCommandAttribute : Attribute
    {
        public ExportCommandAttribute(string commandName)
        {
        }
    }

    /// <summary>
    /// Marks a manager method that waits on the client's model and runs inside Waiter.ExecuteTask.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class WaiterMethodAttribute : Attribute
    {
    }
}
