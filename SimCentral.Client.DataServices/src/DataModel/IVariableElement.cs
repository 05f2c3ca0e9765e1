/*
 * Declares one element of a variable that raises property-change notifications and carries
 * data-point support. It holds its owner, associated model element, GUI value and units, badge,
 * solved status, fix and free options, specification and tracking flags, and an error list. It
 * also accepts its current value, updates errors from an array, processes a parsed entity, and
 * supports pre-delete and reference clean-up.
 */
using Ixvoto.Utilities.Errors;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using System.ComponentModel;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IVariableElement : INotifyPropertyChanged, IElement, IDataPointsEntity
    {
        string VariableElementName { get; }

        string PrimaryKey { get; }

        IVariable Owner { get; }

        IModelElement AssociatedModelElement { get; }

        double GuiValue { get; set; }

        BadgeColor BadgeColor { get; }

        string BadgeTooltip { get; }

        string GuiDisplayUnits { get; set; }

        bool IsSetByUser { get; set; }

        CommonConstants.SolvedStatusReason SolvedStatus { get; set; }

        int Index { get; set; }

        bool Fixed { get; set; }

        bool Fixable { get; set; }

        string ServerFixFreeToolTip { get; set; }

        bool Freeable { get; set; }

        bool ServerError { get; set; }

        IErrorInfoCollection ErrorList { get; }

        bool IsOrphan { get; }

        bool IsSpecifiedOverridden { get; set; }

        bool IsSpecificationLockedAsLastOneInArray { get; }

        int SpecSet { get; set; }

        bool IsTrackingDefault { get; set; }

        bool IsTrackingGlobal { get; }

        bool IsValueOutOfRange { get; set; }

        bool IsValueConfirmationRequired { get; set; }

        bool IsVarTypeStateDerivative { get; }

        bool CanShowFixed { get; }

        /// <summary>
        /// Settable, unlike ErrorList, which is read-only.
        /// </summary>
        IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo { get; set; }

        long ObjectKey { get; set; }

        void AcceptCurrentValue();

        /// <summary>
        /// Takes an array of error infos, whereas the internal equation element's UpdateErrors
        /// takes a single one.
        /// </summary>
        void UpdateErrors(IErrorInfo<ModelErrorType>[] errors);

        new void CleanReferences();

        void PreDelete();

        void ProcessEntity(EntityParser entity);
    }
}
