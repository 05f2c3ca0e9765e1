namespace SimCentral.Client.DataServices.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The IPropertyData interface.
    /// </summary>
    public interface IPropertyData
    {
        /// <summary>
        /// Gets the attribute info.
        /// </summary>
        /// <param name="attribute">The attribute<see cref="string"/>.</param>
        /// <param name="attributeTooltip">The attribute info.</param>
        /// <param name="isEditable">The is attribute editable.</param>
        /// <param name="hintIndex">Value hint index.</param>
        /// <returns>The <see cref="Tuple{String, String, Bool}"/>.</returns>
        (string Value, string Tooltip, bool IsEditable)? GetAttributeInfo(
            string attribute,
            string attributeTooltip,
            bool isEditable,
            int? hintIndex = null);

        /// <summary>
        /// Gets the source meta data.
        /// </summary>
        /// <returns>The source meta data. First parameter is source value. Second parameter is source tooltip.</returns>
        (string Value, string Tooltip) GetSourceMetadata();

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="attribute">The attribute<see cref="string"/>.</param>
        /// <returns>The property value.</returns>
        bool GetValue(string attribute);

        /// <summary>
        /// we use the concrete PropertyData.simulation to guarantee that we got a correct object here.
        /// </summary>
        /// <param name="attribute">The attribute<see cref="string"/>.</param>
        /// <returns>Plot Data.</returns>
        Newtonsoft.Json.Linq.JArray GetPlotData(string attribute);

        /// <summary>
        /// Gets the editable fields in collection.
        /// </summary>
        /// <param name="editableFieldsString">The editableFieldsString<see cref="string"/>.</param>
        /// <returns>The editable fields collection<see cref="IList{string}"/>.</returns>
        IList<string> GetEditableFields(string editableFieldsString);
    }
}
