/*
 * A curve table of double pairs with both a stored and a sorted read-only view. It also holds a
 * linked curve set, the raw table data, a background image and clip-rectangle bounds. Rows are
 * added, inserted, updated or removed by index. The remaining members carry the error, solve and
 * lookup plumbing shared with the other library interfaces.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface ICurveTypeTable : ISimObject
    {
        IReadOnlyList<Tuple<double, double>> CurveTableItems { get; }

        IReadOnlyList<Tuple<double, double>> CurveTableItemsSorted { get; }

        ICurveTypeCurveSet CurveSet { get; set; }

        string DependentVariableName { get; }

        string CurveTableData { get; set; }

        string CurveBackgroundImage { get; set; }

        /// <summary>
        /// Clip-rectangle bounds, location and size are all typed as strings, so callers must
        /// convert them to numbers themselves.
        /// </summary>
        string ClipRectangleMinX { get; set; }

        string ClipRectangleMaxX { get; set; }

        string ClipRectangleMinY { get; set; }

        string ClipRectangleMaxY { get; set; }

        string ClipRectangleLocationX { get; set; }

        string ClipRectangleLocationY { get; set; }

        string ClipRectangleWidth { get; set; }

        string ClipRectangleHeight { get; set; }

        string ErrorHistory { get; }

        void AddCurveTableRow(double independent, double dependent);

        /// <summary>
        /// insertAt and row are positions in the table's item list.
        /// </summary>
        void InsertCurveTableRow(int insertAt, double independent, double dependent);

        void UpdateCurveTableRow(int row, double independent, double dependent);

        /// <summary>
        /// Addresses a single cell by one effective index, not a row and column pair.
        /// </summary>
        void UpdateCurveTableCell(int effectiveIndex, double value);

        /// <summary>
        /// Takes every row index in one call, because removing rows one at a time would shift the
        /// indices of later rows between calls.
        /// </summary>
        void RemoveCurveTableRows(IEnumerable<int> rows);

        void AddCurveSet(ICurveTypeCurveSet curveSet);

        void RemoveCurveSet(ICurveTypeCurveSet curveSet);

        /// <summary>
        /// The same solve-flag, error and lookup members appear on conditions, connections,
        /// variables, messages and external objects.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);
        void AddErrorMessage(string message);
        /// <summary>
        /// Method to determine if object should stop being integrated after error is found
        /// </summary>
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
