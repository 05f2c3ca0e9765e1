/*
 * MEF export attribute that registers a class as an IUOWPayloadRunner. Because it is a
 * MetadataAttribute, PayloadType is published as export metadata, which lets a runner be matched
 * to the payload type it handles.
 */
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExportUOWPayloadRunnerAttribute : ExportAttribute, IUOWPayloadRunnerMetadata
    {
        #region Constructors

        public ExportUOWPayloadRunnerAttribute(Type messageType)
            : base(typeof(IUOWPayloadRunner))
        {
            PayloadType = messageType;
        }

        #endregion Constructors

        #region Properties

        public Type PayloadType { get; }

        #endregion Properties
    }
}
