/*
 * Presents a case study entity for display. It exposes the entity's error message and merges the
 * entity's own error flags with its variable parameter status into two flags, parser error and
 * stale error. It also turns those two flags into a single status text. When the base class
 * reports a changed property name, that name is routed through the DependsOn mapping to this
 * class's matching properties. It is also routed through the calculated-properties mapping to
 * derived ones such as Status.
 */
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.ViewModel.Entity;
using DataServices = SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using System.Collections.Generic;
using Ixvoto.Utilities.NotificationObjects;
using System.ComponentModel;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.ViewModel.CaseStudy
{
    public class CaseStudyViewModel : EntityViewModel<DataServices.Interfaces.ICaseStudy>
    {
        public CaseStudyViewModel(DataServices.Interfaces.ICaseStudy caseStudy, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(caseStudy, clientDataAccess, monitoringService)
        {
        }

        /// <summary>
        /// This table is built once for the type and looked up by changed property name in
        /// HandlePropertyChanged.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CaseStudyViewModel>();

        #region Exposed CaseStudy Data Properties 

        [DependsOn("ErrorMessage")]
        public string ErrorMessage
        {
            get
            {
                return Entity.ErrorMessage;
            }
        }

        [DependsOn("IsStaleError", "VariableParamsError")]
        public bool IsStaleError
        {
            get
            {
                // The flag is true if the entity marks itself stale or if its variable parameters
                // report StaleError.
                return Entity.IsStaleError || Entity.VariableParamsError == VariableStatusType.StaleError;
            }
        }

        [DependsOn("IsParserError", "VariableParamsError")]
        public bool IsParserError
        {
            get
            {
                return Entity.IsParserError || Entity.VariableParamsError == VariableStatusType.ParserError;
            }
        }

        [CalculatedUsing("IsParserError", "IsStaleError")]
        public string Status
        {
            get
            {
                // A parser error takes precedence. When both flags are true, the status is
                // StatusError, not StatusWarning.
                if (IsParserError)
                    return StringResources.StatusError;
                if (IsStaleError)
                    return StringResources.StatusWarning;
                return StringResources.StatusNoError;
            }
        }

        #endregion

        /// <summary>
        /// Built from this class's attributes.
        /// </summary>
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<CaseStudyViewModel>();
        #region DO NOT DELETE
        protected override void HandlePropertyChanged(string propertyName)
        {
            // The base handling runs first; only after it are this class's dependent properties
            // raised.
            base.HandlePropertyChanged(propertyName);
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the properties calculated from the one that changed, such as Status from
        /// IsParserError and IsStaleError.
        /// </summary>
        protected override void CalculatedFrom(string propertyName)
        {
            MappedPropertyChanged(CalculatedPropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
