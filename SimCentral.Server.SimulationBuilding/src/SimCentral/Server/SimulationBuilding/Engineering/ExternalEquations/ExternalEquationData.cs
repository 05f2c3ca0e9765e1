using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations
{
	/// <summary>
	/// Data associated with an equation, including its label, parsed representation(s) and error state.
	/// </summary>
	internal class ExternalEquationData : IErrorReport
	{
		private readonly External owner;

		private readonly LeafErrorState errorState;

		/// <summary>
		/// The error state is created before the owner is stored. It keeps a reference to this
		/// object, and ErrorStateOwner resolves the owner lazily.
		/// </summary>
		public ExternalEquationData(External owner)
		{
			this.errorState = new LeafErrorState(this);
			this.owner = owner;
		}

		#region Properties

		/// <summary>
		/// The External that owns this data object.
		/// </summary>
		public External Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// See interface
		/// </summary>
		public string DebugName
		{
			get { return owner.Name + " ExternalEquationData"; }
		}

		/// <summary>
		/// See interface
		/// </summary>
		public IErrorState ErrorState
		{
			get { return this.errorState; }
		}

		/// <summary>
		/// See interface
		/// </summary>
		public IErrorReport ErrorStateOwner
		{
			get { return this.Owner; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// All child error notifications are forwarded unchanged to the owning External, so it
		/// aggregates the errors of its equations.
		/// </summary>
		public void ChildInputErrorChanged(bool hasError)
		{
			ErrorStateOwner.ChildInputErrorChanged(hasError);
		}

		/// <summary>
		/// called by the error checker if the sub-nodes have a parse error
		/// </summary>
		public void ChildParserErrorChanged(bool hasError)
		{
			ErrorStateOwner.ChildParserErrorChanged(hasError);
		}

		/// <summary>
		/// called by the error checker if the sub-nodes have out of range error
		/// </summary>
		public void ChildInputOutOfRangeErrorChanged(bool hasError)
		{
			ErrorStateOwner.ChildInputOutOfRangeErrorChanged(hasError);
		}

		/// <summary>
		/// called by the error checker if the sub-nodes have correlation out of range error
		/// </summary>
		public void ChildCorrOutOfRangeErrorChanged(bool hasError)
		{
			ErrorStateOwner.ChildCorrOutOfRangeErrorChanged(hasError);
		}

		/// <summary>
		/// See interface.
		/// </summary>
		public void ChildSpecificationErrorChanged(bool hasError)
		{
			ErrorStateOwner.ChildSpecificationErrorChanged(hasError);
		}

		/// <summary>
		/// See interface.
		/// </summary>
		public void ChildStaleErrorChanged(bool hasError)
		{
			ErrorStateOwner.ChildStaleErrorChanged(hasError);
		}

        public void ChildSolverErrorChanged(bool hasError)
        {
            ErrorStateOwner.ChildSolverErrorChanged(hasError);
        }

        #endregion
    }
}
