/*
 * Represents a sub-flowsheet as a graphical object owned by a flowsheet, holding a marshaled
 * thumbnail string and a set of data extensions. Every extension member passes straight through to
 * a private DataExtension built in the constructor. Incoming string values are first applied to
 * keyed properties by a shared per-type Marshaler, then handed to the base class. Unit-of-work
 * messages are built for the owning flowsheet.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataMarshaling;
using System.ComponentModel.Composition;
using SimCentral.Client.Utilities;
using System.Windows;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.DataModel
{
    [HelpReferenceMapping("GraphicalFlowsheet", "#691894", "Subflowsheets")]
    public class GraphicalFlowsheet : GraphicalObject, IGraphicalFlowsheet, IDataExtension
    {
        /// <summary>
        /// One Marshaler, built from this type, is shared by every instance and maps incoming keys
        /// to the properties marked with MarshalKey.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(GraphicalFlowsheet));

        // Marshaled Properties
        private string thumbnail;

        private readonly IDataExtension dataExtensionImplementation;

        public GraphicalFlowsheet(IFlowsheet owner, string name)
            : base(owner, name, "GraphicalFlowsheet")
        {
            // All extension members delegate to this object, so it must exist before any of them
            // is called.
            this.dataExtensionImplementation = new DataExtension();
        }

        [MarshalKey]
        public string Thumbnail
        {
            get { return this.thumbnail; }
            // Only code in this assembly, such as the unmarshaling in SetSValue, can set the
            // thumbnail.
            internal set { SetProperty(ref this.thumbnail, value, "Thumbnail"); }
        }

        public IReadOnlyDictionary<Type, object> DataExtensions
        {
            get { return this.dataExtensionImplementation.DataExtensions; }
        }

        public IReadOnlyDictionary<string, object> NamedDataExtensions
        {
            get { return this.dataExtensionImplementation.NamedDataExtensions; }
        }

        public void AddExtension<T>(T dataExtension) where T : class
        {
            this.dataExtensionImplementation.AddExtension(dataExtension);
        }

        public T GetExtension<T>() where T : class
        {
            return this.dataExtensionImplementation.GetExtension<T>();
        }

        /// <summary>
        /// The server reads a sub-flowsheet's change (a rename) in its flowsheet's unit of work, the
        /// sub-flowsheet being its dirty item.
        /// </summary>
        public override NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg CreateUowMsg() => CreateUowMsg(this.Owner);

        public override void SetSValue(string key, string value)
        {
            // The single pair is wrapped in a dictionary because the marshaler applies keyed
            // properties from a dictionary.
            Marshaler.UnmarshalKeyedProperties(new Dictionary<string, string> { { key, value } }, this);

            // The base class still receives every key, including one just applied here.
            base.SetSValue(key, value);
        }
    }
}
