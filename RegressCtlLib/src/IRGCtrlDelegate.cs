namespace RegressCtlLib {
    /// <summary>
    /// Implementations decide what the edits to the regression control tree are and apply or
    /// discard them.
    /// </summary>
    public interface IRGCtrlDelegate {
        /// <summary>
        /// Commit change of regress ctrl tree
        /// </summary>
        void Commit();

        /// <summary>
        /// Rollback change of regress ctrl tree
        /// </summary>
        void RollBack();
    }
}
