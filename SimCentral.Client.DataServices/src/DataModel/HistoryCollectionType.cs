namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Just a basic enum to state the possibilities of collection rates for History plot variables.
    /// </summary>
    public enum HistoryCollectionType
    {
        /// <summary>
        /// Data collected every time engine completes a step.
        /// </summary>
        Fast,
        /// <summary>
        /// Data collected every time domain time 10X the step size.
        /// </summary>
        Medium,
        /// <summary>
        /// CSLoop data is collected this way.
        /// </summary>
        Slow
    }
}
