/*
 * Declares attributes that mark manager classes and methods with descriptions, parameters,
 * remarks, examples and return types. Every constructor discards its arguments, so that text lives
 * only in the source. ExportManagerAttribute is the one with a run-time effect: it is an MEF
 * export with the IHelper contract, so any class it marks is discovered as an IHelper part.
 */
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class ExportManagerAttribute : ExportAttribute
    {
        /// <summary>
        /// exportName and description are not stored. Every use exports with the same IHelper
        /// contract type, so the name does not distinguish exports.
        /// </summary>
        public ExportManagerAttribute(string exportName, string description = "")
            : base(typeof(IHelper))
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExportMethodAttribute : Attribute
    {
        public ExportMethodAttribute(string description)
        {
        }
    }

    /// <summary>
    /// MEF reads export metadata from an attribute's public properties. These metadata attributes
    /// declare none, so they add no metadata entries.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class MethodParameterAttribute : Attribute
    {
        public MethodParameterAttribute(string nameAndType, string description)
        {
        }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class MethodRemarksAttribute : Attribute
    {
        public MethodRemarksAttribute(string msg)
        {
        }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class MethodExampleAttribute :Attribute
    {
        public MethodExampleAttribute(string msg)
        {
        }
    }

    /// <summary>
    /// Both arguments are discarded, like those of the other annotation attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MethodReturnAttribute : Attribute
    {
        public MethodReturnAttribute(string typescriptType, string comment)
        {
        }
    }

    /// <summary>
    /// Marks a manager method that runs as a task the script awaits.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportTaskAttribute : Attribute
    {
    }

    /// <summary>
    /// The help text of a manager method; like the other export attributes it only annotates the
    /// source.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportHelpAttribute : Attribute
    {
        public ExportHelpAttribute(string helpText)
        {
        }
    }

    /// <summary>
    /// Help texts of the tag collection manager's methods.
    /// </summary>
    public static class ApiMethodTagCollectionHelp
    {
        public const string UpdateModelVariableValueHelp = "Update the values of the variables and parameters of models mapped in a tag collection";
    }
}
