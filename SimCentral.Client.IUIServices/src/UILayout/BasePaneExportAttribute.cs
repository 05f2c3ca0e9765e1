/*
 * A MEF export attribute that registers a class under the IBasePane contract, with its Name
 * published as metadata through IBasePaneMetadata.
 */
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary> 
    /// Used to declare plugin pages for PropertyInspector
    /// </summary> 
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class BasePaneExportAttribute : ExportAttribute, IBasePaneMetadata
    {
        public BasePaneExportAttribute(string name) : base(typeof(IBasePane))
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }
}
