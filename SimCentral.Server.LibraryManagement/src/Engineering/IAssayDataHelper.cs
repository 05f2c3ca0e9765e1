namespace SimCentral.Server.LibraryManagement.Engineering
{
    using LibraryManagement.Interfaces;
    using SimCentral.Thermo.External.Interfaces;
    using System;

    /// <summary>
    /// Builds thermo engine input from an assay; disposable, so the caller must dispose it when
    /// done.
    /// </summary>
    public interface IAssayDataHelper : IDisposable
    {
        #region Methods

        /// <summary>
        /// Gets the Assay Data to pass to thermo engine
        /// </summary>
        /// <param name="assayType">The target Assay</param>
        /// <returns>Populates the ThermoAssayData with the data stored in assay</returns>
        IThermoAssayData GetThermoAssayData(IAssayType assayType);

        #endregion Methods
    }
}
