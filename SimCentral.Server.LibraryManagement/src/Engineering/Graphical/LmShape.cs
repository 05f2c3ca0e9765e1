namespace SimCentral.Server.LibraryManagement.Engineering.Graphical
{
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// LmShape base model for simulation object specified to represent geometric drawing within the SimCentral simulator.
    /// </summary>
    public class LmShape : LmGraphicalObject, ILmShape
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LmShape"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        public LmShape(ISimObject owner, string name)
            : base(owner, name, ItemTypes.GraphicalShape)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LmShape"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="source">The source.</param>
        public LmShape(ISimObject owner, string name, LmShape source)
            : base(owner, name, source)
        {
        }
        #endregion Constructors
        #region Properties
        string IGraphicalObject.ErrorHistory => base.ErrorHistory;

        void IGraphicalObject.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired,
            bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IGraphicalObject.AddErrorMessage(string message) => base.AddErrorMessage(message);

        bool IGraphicalObject.StopIntegratingTopObject() => base.StopIntegratingTopObject();

        T IGraphicalObject.GetDescendent<T>(string path) => base.GetDescendent<T>(path);
        #endregion Properties
    }
}
