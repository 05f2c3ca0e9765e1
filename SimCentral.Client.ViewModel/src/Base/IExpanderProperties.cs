namespace SimCentral.Client.ViewModel.Base
{
    /// <summary>
    /// It defines the expander's properties
    /// </summary>
    public interface IExpanderProperties
    {
        /// <summary>
        /// Gets or sets whether the General expander is expanded
        /// </summary>
        bool IsGeneralExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ParameterData expander is expanded
        /// </summary>
        bool IsParameterDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ParameterData expander is loaded
        /// </summary>
        bool IsParameterDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConditionData expander is expanded
        /// </summary>
        bool IsConditionDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConditionData expander is loaded
        /// </summary>
        bool IsConditionDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the VariableData expander is expanded
        /// </summary>
        bool IsVariableDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the VariableData expander is loaded
        /// </summary>
        bool IsVariableDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ModelData expander is expanded
        /// </summary>
        bool IsModelDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ModelData expander is loaded
        /// </summary>
        bool IsModelDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the PortData expander is expanded
        /// </summary>
        bool IsPortDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the PortData expander is loaded
        /// </summary>
        bool IsPortDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConnectionData expander is expanded
        /// </summary>
        bool IsConnectionDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ConnectionData expander is loaded
        /// </summary>
        bool IsConnectionDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the EquationData expander is expanded
        /// </summary>
        bool IsEquationDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the EquationData expander is loaded
        /// </summary>
        bool IsEquationDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the ExternalData expander is expanded
        /// </summary>
        bool IsExternalDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the ExternalData expander is loaded
        /// </summary>
        bool IsExternalDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the IconData expander is expanded
        /// </summary>
        bool IsIconDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the IconData expander is loaded
        /// </summary>
        bool IsIconDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the CustomMessageData expander is expanded
        /// </summary>
        bool IsCustomMessageDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the CustomMessageData expander is loaded
        /// </summary>
        bool IsCustomMessageDataLoaded { get; set; }

        /// <summary>
        /// Gets or sets whether the GroupData expander is expanded
        /// </summary>
        bool IsGroupDataExpanded { get; set; }

        /// <summary>
        /// Gets or sets whether the GroupData expander is loaded
        /// </summary>
        bool IsGroupDataLoaded { get; set; }
    }
}
