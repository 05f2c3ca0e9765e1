using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using static SimCentral.Client.DataServices.DataModel.OptimizationSet;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.ViewModel.Entity;

namespace SimCentral.Client.ViewModel.OptimizationSet
{
    /// <summary>
    /// Wraps one optimization set for the manager grid and reduces its error flags to a single
    /// status text.
    /// </summary>
    public class OptimizationSetViewModel : EntityViewModel<IOptimizationSet>
    {
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<OptimizationSetViewModel>();
        private static readonly IReadOnlyDictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<OptimizationSetViewModel>();

        public OptimizationSetViewModel(IOptimizationSet optimizationSet, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(optimizationSet, clientDataAccess, monitoringService)
        {
        }

        /// <summary>
        /// Gets the error message text shown in the balloon popup
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.ErrorMessage))]
        public string ErrorMessage => Entity.ErrorMessage;

        /// <summary>
        /// Gets a value indicating whether there is a stale error.
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.IsStaleError), nameof(IOptimizationSet.VariablesError))]
        public bool IsStaleError => Entity.IsStaleError || Entity.VariablesError == VariableErrorType.StaleError;

        /// <summary>
        /// Gets a value indicating whether there is a parser error
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.IsParserError), nameof(IOptimizationSet.VariablesError))]
        public bool IsParserError => Entity.IsParserError || Entity.VariablesError == VariableErrorType.ParserError;

        /// <summary>
        /// Parser errors take precedence over stale errors: a set with both shows the error status,
        /// a set with only a stale error shows the warning, and otherwise no error.
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.IsParserError), nameof(IOptimizationSet.IsStaleError), nameof(IOptimizationSet.VariablesError))]
        public string Status => !IsParserError ? !IsStaleError ? StringResources.StatusNoError : StringResources.StatusWarning : StringResources.StatusError;

        /// <summary>
        /// Handles property changed event for both unit operation and optimization set.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // Properties and methods marked with DependsOn are re-raised or invoked from the
            // static maps when the matching entity property changes.
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
            MappedMethodInvoke(MethodsMapping, new PropertyChangedEventArgs(propertyName));
        }
    }
}
