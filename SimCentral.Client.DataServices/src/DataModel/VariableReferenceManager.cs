/*
 * Extends the base reference manager for variable references by subscribing extra runtime
 * attributes that depend on the variable's engineering type. RegisterIDataForReference adds these
 * type-specific requests, then always runs the base registration. ProcessIDataUpdate copies each
 * incoming attribute onto the IDataReference (stale, solved status, specification, error or badge)
 * and then always passes the update to the base class.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System;

    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    internal class VariableReferenceManager : ReferenceManager
    {
        /// <summary>
        /// The same reference is also handed to the base constructor; this copy gives the update
        /// methods access to the variable-specific properties.
        /// </summary>
        private readonly IDataReference variableReference;

        public VariableReferenceManager(IDataReference variableReference)
            : base(variableReference)
        {
            this.variableReference = variableReference;
        }

        protected override void RegisterIDataForReference()
        {
            // Boolean variables request four attributes, text variables request only BadgeColor,
            // and any other engineering type gets no extra requests here.
            if (VariableEngType == EngineeringType.Boolean)
            {
                variableReference.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValueRange(new[]
                {
                   new RuntimeDataRequest<object>()
                   {
                       ObjectName = ReferenceName, ObjectReference = this, ObjectType = VariableEngType, ElementKey = null, AttributeKey = IDataKey.SolvedStatusReason
                   }
                   ,new RuntimeDataRequest<object>()
                   {
                       ObjectName = ReferenceName, ObjectReference = this, ObjectType = VariableEngType, ElementKey = null, AttributeKey = IDataKey.Specification
                   },
                   new RuntimeDataRequest<object>()
                   {
                       ObjectName = ReferenceName, ObjectReference = this, ObjectType = VariableEngType, ElementKey = null, AttributeKey = IDataKey.ErrorAlert
                   },
                   new RuntimeDataRequest<object>()
                   {
                       ObjectName = ReferenceName, ObjectReference = this, ObjectType = VariableEngType, ElementKey = null, AttributeKey = IDataKey.ValueBool
                   }
                });
            }                
            else if (VariableEngType == EngineeringType.Text)
            {
                variableReference.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValueRange(new[]
                {
                   new RuntimeDataRequest<object>()
                   {
                       ObjectName = ReferenceName, ObjectReference = this, ObjectType = VariableEngType, ElementKey = null, AttributeKey = IDataKey.BadgeColor
                   }
                });
            }
            
            // Runs for every engineering type, after any type-specific subscriptions above.
            base.RegisterIDataForReference();
        }

        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            switch(runtimeData.AttributeKey)
            {
                // ValueEng is not requested in this class; when it arrives, only its stale flag is
                // copied, and the base still receives it afterwards.
                case IDataKey.ValueEng :
                    {
                        variableReference.IsStale = runtimeData.IsStale;
                    }
                    break;
                case IDataKey.SolvedStatusReason :
                    {
                        UpdateSolvedStatus(runtimeData);
                    }
                    break;
                case IDataKey.Specification :
                    {
                        UpdateSpecification(runtimeData);
                    }
                    break;
                case IDataKey.ErrorAlert :
                    {
                        UpdateError(runtimeData);
                    }
                    break;
                case IDataKey.BadgeColor :
                    {
                        UpdateBadge(runtimeData);
                    }
                    break;
                // ValueStr needs no handling here and is passed only to the base call below.
                case IDataKey.ValueStr :
                    {
                        
                    } 
                    break;
            }

            base.ProcessIDataUpdate(runtimeData);
        }

        /// <summary>
        /// The value is unboxed as bool, so a non-bool payload throws InvalidCastException; a null
        /// value leaves IsError unchanged.
        /// </summary>
        private void UpdateError(RuntimeData<object> runtimeData)
        {
            if (runtimeData?.Value != null)
            {
                var flag = (bool)runtimeData.Value;
                variableReference.IsError = flag;
            }
        }

        /// <summary>
        /// A true value sets ServerFixed and false clears it; a null update leaves the flag
        /// untouched.
        /// </summary>
        private void UpdateSpecification(RuntimeData<object> runtimeData)
        {
            if (runtimeData?.Value != null)
            {
                var flag = (bool)runtimeData.Value;
                variableReference.ServerFixed = flag;
            }
        }

        /// <summary>
        /// The payload must be a string naming a SolvedStatusReason member; Enum.Parse is
        /// case-sensitive and throws ArgumentException for any other text.
        /// </summary>
        private void UpdateSolvedStatus(RuntimeData<object> runtimeData)
        {
            if (runtimeData?.Value != null)
            {
                var solvedStatus = (CommonConstants.SolvedStatusReason)Enum.Parse(typeof(CommonConstants.SolvedStatusReason), (string)runtimeData.Value);
                variableReference.SolvedStatus = solvedStatus;
            }
        }

        private void UpdateBadge(RuntimeData<object> runtimeData)
        {
            // A null value leaves the current badge unchanged; otherwise the string must exactly
            // match a BadgeColor member name or Enum.Parse throws.
            if (runtimeData.Value != null)
            {
                variableReference.BadgeColor = (BadgeColor)Enum.Parse(typeof(BadgeColor), (string)runtimeData.Value);
            }
        }

    }
}
