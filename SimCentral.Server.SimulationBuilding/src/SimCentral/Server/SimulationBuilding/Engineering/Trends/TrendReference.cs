using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends {
    /// <summary>
    ///     The Trend Reference represents a TrendReference Presentation object
    /// </summary>
    [DebuggerDisplay("{Name} TrendReference")]
    public class TrendReference : PlotReference {
        #region De/Constructors
        /// <summary>
        /// Creates a Trend Reference
        /// </summary>
        /// <param name="owner">  The owner. </param>
        /// <param name="name">  The trend name. </param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public TrendReference(ISimObject owner, string name) : base(owner, name, SimObject.ItemTypes.TrendReference) { }
        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="owner"> parent </param>
        /// <param name="name"> new name </param>
        /// <param name="source"> source to copy from </param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private TrendReference(ISimObject owner, string name, TrendReference source)
            : base(owner, name, source, SimObject.ItemTypes.TrendReference) { }
        #endregion

        #region Properties
        /// <inheritdoc/>
        public override string Description { get { return string.Empty; } set { } }
        #endregion

        #region Methods

        /// <summary>
        /// Copies TrendReference.
        /// </summary>
        /// <param name="parent"> new parent </param>
        /// <param name="newName"> new name for copy </param>
        /// <returns> the copy </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName) {
            // Goes through the private copy constructor so the copy gets the state of the base
            // class from this reference.
            return new TrendReference(parent, newName, this);
        }

        /// <summary>
        /// Accept method.
        /// </summary>
        /// <param name="visitor">Calling visitor entity</param>
        public override void Accept(ISimObjectBaseVisitor visitor) {
            base.Accept(visitor);
            // The base visit runs first; the cast gives null for a visitor that is not an
            // ISimObjectVisitor, and the call then throws.
            VisitTrendReference(visitor as ISimObjectVisitor);
        }

        private void VisitTrendReference(ISimObjectVisitor visitor) {
            visitor.VisitTrendReference(this);
        }
        #endregion

        #region Commands


        /// <summary>
        /// Adds TrendReference to Flowsheet's collection
        /// </summary>
        /// <param name="flowsheet">Flowsheet object</param>
        /// <param name="trendName">Trend's object</param>
        /// <param name="position">Needs to be passed on top of item which is being copied</param>
        /// <returns>the new trend reference</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public static TrendReference AddTrendReference(IFlowsheet flowsheet, string trendName, GraphicalProperties position) {
            Trend trend;
            string name;

            if (trendName != null) {
                // With a name the existing trend is looked up and no new one is created; with null
                // a new trend is created and given a generated name.
                trend = (Trend)flowsheet.FindTrend(trendName);
                name = ((IGraphicalContainer)flowsheet).UniqueName("TrendReference");
            } else {
                trend = Trend.AddTrend(flowsheet, null);
                name = ((IGraphicalContainer)flowsheet).UniqueName("TrendReference");
            }

            TrendReference trendReference = new TrendReference(trend, name);

            // add Graphical Object if not there
            ICanvasGraphicalObject graphicalObj = trendReference.GetGraphicalObject("ParentCanvas") ??
                                                  trendReference.AddGraphicalObject("ParentCanvas");

            // wiring
            GraphicalObject.SetGraphicalObjectData(position, graphicalObj, 32, 36);

            // The revisions of both the trend and the reference are raised so that the change is
            // picked up by whatever watches revisions.
            trend.TrendReferenceList.Add(trendReference);
            trend.Revision++;
            trendReference.Revision++;

            return trendReference;
        }
        #endregion
    }
}
