/*
 * Mirrors a model referenced by a connector: the constructor builds a local Model from the
 * server's JSON and subscribes to its PropertyChanged event, and every status and message property
 * here simply reads the same property from that referenced model. The static tables, built once
 * for the type by NotificationObjectMapper, are consulted on each change event so the referenced
 * model's changes can surface as this object's property notifications and method calls.
 * ConnModelName stands in for the item name, both in GetItemName and in the delete message, which
 * also marks the item as a connection model so the server can tell it from a plain connector.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using System.Reflection;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.DataServices.DataModel.Instances
{
    public class ConnectionModel : ConnectorInstance, IConnectionModel
    {
        /// <summary>
        /// Built once in the static constructor and shared by all instances; keyed by property name
        /// and read on every PropertyChanged from the referenced model.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Companion table to PropertiesMapping, holding the methods to invoke for a given changed
        /// property name.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        static ConnectionModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ConnectionModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ConnectionModel>();
        }

        public ConnectionModel(IModel owner, string name, JObject referencedModel)
        : base(owner, name)
        {
            // The referenced model is a new local Model built from the JSON fields Name, ObjectKey
            // and FullName (its model type), as the server writes them; a missing ObjectKey makes
            // the long cast throw.
            ReferencedModel = new Model(owner, (string)referencedModel["Name"])
            {
                ObjectId = (long)referencedModel["ObjectKey"],
                FullModelType = (string)referencedModel["FullName"],

                // Marking as a Connection model is required so that when saving the model can be treated as a reference model
                // for connection models.
                IsConnectionModel = true
            };

            // Attach to the event that the referenced model updates its data. The referenced model is
            // this connector's own, so a plain handler lives no longer than the two do
            // (PropertyChangedEventManager.AddHandler, a weak handler, is missing from Mono's WindowsBase).
            ReferencedModel.PropertyChanged += GenericModelPropertyChanged;
        }

        public IModel ReferencedModel { get; }

        /// <summary>
        /// Runs on every change of the referenced model; it first re-raises mapped property
        /// notifications, then invokes mapped methods, both looked up by args in the static tables.
        /// </summary>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
            this.MappedMethodInvoke(MethodsMapping, args);
        }

        /// <summary>
        /// The status properties below are pass-through reads with no state of their own; each
        /// DependsOn names the referenced model's property of the same name that drives it.
        /// </summary>
        [DependsOn(nameof(IModel.InputError))]
        public override bool InputError => ReferencedModel.InputError;

        [DependsOn(nameof(IModel.InputErrorMessage))]
        public override string InputErrorMessage => ReferencedModel.InputErrorMessage;

        [DependsOn(nameof(IModel.NotSolved))]
        public override bool NotSolved => ReferencedModel.NotSolved;

        [DependsOn(nameof(IModel.NotSolvedMessage))]
        public override string NotSolvedMessage => ReferencedModel.NotSolvedMessage;

        [DependsOn(nameof(IModel.Disconnected))]
        public override bool Disconnected => ReferencedModel.Disconnected;

        [DependsOn(nameof(IModel.UnPropagatedFluidTypeError))]
        public override bool UnPropagatedFluidTypeError => ReferencedModel.UnPropagatedFluidTypeError;

        [DependsOn(nameof(IModel.UnPropagatedCurveTypeError))]
        public override bool UnPropagatedCurveTypeError => ReferencedModel.UnPropagatedCurveTypeError;

        [DependsOn(nameof(IModel.UnPropagatedModelTypeError))]
        public override bool UnPropagatedModelTypeError => ReferencedModel.UnPropagatedModelTypeError;

        [DependsOn(nameof(IModel.DisconnectedMessage))]
        public override string DisconnectedMessage => ReferencedModel.DisconnectedMessage;

        [DependsOn(nameof(IModel.Stale))]
        public override bool Stale => ReferencedModel.Stale;

        [DependsOn(nameof(IModel.CustomError))]
        public override bool CustomError => ReferencedModel.CustomError;

        [DependsOn(nameof(IModel.CustomWarning))]
        public override bool CustomWarning => ReferencedModel.CustomWarning;

        [DependsOn(nameof(IModel.StaleMessage))]
        public override string StaleMessage => ReferencedModel.StaleMessage;

        [DependsOn(nameof(IModel.InputWarning))]
        public override bool InputWarning => ReferencedModel.InputWarning;

        [DependsOn(nameof(IModel.InputWarningMessage))]
        public override string InputWarningMessage => ReferencedModel.InputWarningMessage;

        [DependsOn(nameof(IModel.CustomWarningMessage))]
        public override string CustomWarningMessage => ReferencedModel.CustomWarningMessage;

        [DependsOn(nameof(IModel.CustomErrorMessage))]
        public override string CustomErrorMessage => ReferencedModel.CustomErrorMessage;

        [DependsOn(nameof(IModel.PrecedenceError))]
        public override Ixvoto.Utilities.Errors.ModelErrorType PrecedenceError => ReferencedModel.PrecedenceError;

        [DependsOn(nameof(IModel.SecondPrecedenceErrorInfo))]
        public override Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType> SecondPrecedenceErrorInfo => ReferencedModel.SecondPrecedenceErrorInfo;

        [DependsOn(nameof(IModel.ToolTip))]
        public override string ToolTip => ReferencedModel.ToolTip;

        /// <summary>
        /// Set from outside; if it is never set, GetItemName and the delete message both carry a
        /// null name.
        /// </summary>
        public string ConnModelName { get; set; }

        protected internal override string GetItemName() => ConnModelName;

        /// <summary>
        /// Extends the connector's delete message, which already carries Implementation set to
        /// Connector in its Strings.
        /// </summary>
        protected override ItemMsg GenerateItemMsgForDelete()
        {
            var itemMsg = base.GenerateItemMsgForDelete();
            // Assigns a fresh dictionary, so any Bools the base message held are replaced, leaving
            // IsConnectionModel as the only flag.
            itemMsg.Bools = new Dictionary<string, bool>() { { nameof(IsConnectionModel), true } };
            // Overrides the name the base message used with ConnModelName.
            itemMsg.Name = ConnModelName;
            return itemMsg;
        }
    }
}
