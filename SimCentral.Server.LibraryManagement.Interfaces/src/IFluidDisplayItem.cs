/*
 * Declares a display item that a fluid type holds in its display-item dictionaries. Most members
 * are read-only table data: section, control, labels, units and defaults. Value, text and unit can
 * be set, and the rest are error, validation and tree-navigation operations.
 */
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IFluidDisplayItem : ISimObject
    {
        //static table data

        string Section { get; }
        FluidDisplayItemTemplateControlType Control { get; }
        string VarName { get; }
        string Bank { get; }
        string Group { get; }
        string Label { get; }
        bool Indent { get; }
        string Tooltip { get; }
        string UomClass { get; }
        /// <summary>
        /// UomUnit is the only settable unit member, while UomClass, BaseUnit and FixedUom are
        /// read-only.
        /// </summary>
        string UomUnit { get; set; }
        string BaseUnit { get; }
        string FixedUom { get; }
        double? DefaultValue { get; }
        double? NumericValue { get; set; }
        string TextValue { get; set; }
        string ErrorText { get; }
        bool PersistDefault { get; }
        string ErrorHistory { get; }
        bool IsTextValueSetByUser { get; }
        /// <summary>
        /// These error and navigation members repeat the signatures declared on IGraphicalObject
        /// and ILmEquation.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired,bool analyzeRequired,bool validateFlowsheetEquationsRequired);
        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
        bool ValidateConditions(IParameterDictionary dict);
        List<string> ComboOptions { get; }
        List<string> ComboKeys { get; }
        string KeyValue { get; }
        void ProcessValueParameterFromXml(string stringValue);
        FluidDisplayItemConditionVisibilityType Visibility { get; }
        bool ValidateAssociatedModelTypes();

    }
}
