using System;
using System.Collections.Generic;
using SimSci.SimCentral.Interfaces;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.Engineering.GibbsReactorTools.ElemBalance
{
	/// <seealso cref="IExternalClass" />
	/// <seealso cref="System.IDisposable" />
	public sealed class Main : IExternalClass, IDisposable
	{
		#region data fields

		/// <summary>
		/// Keeps references to every type this instance has created.
		/// </summary>
		private readonly List<IExternalEquationSetType> children = new List<IExternalEquationSetType>();
		#endregion

		#region properties

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>The version.</value>
		public string Version { get { return "Version 1.0.0.0"; }}
		#endregion

		#region data members
		private int sequence;
		private string lastMessage = string.Empty;
		private Severity lastSeverity;
		#endregion

		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns>IExternalClass.</returns>
		public static IExternalClass InitializeClass(String dumpFile)
		{
			return new Main();
		}

		/// <summary>
		/// Creates the type of the equation set.
		/// </summary>
		/// <param name="externalName">Name of the external.</param>
		/// <param name="parameters">The parameters.</param>
		/// <param name="equationSetType">Type of the equation set.</param>
		/// <returns>Severity.</returns>
		public Severity CreateEquationSetType(string externalName, string[] parameters, out IExternalEquationSetType equationSetType)
		{
			// Names are Type1, Type2 and so on, in creation order within this instance, and
			// externalName is not used.
			string name = "Type" + (++sequence);
			var childInterface = new EquationSetType(name, parameters);
			children.Add(childInterface);

			equationSetType = childInterface;

			// ErrorState is read before ErrorMessage because reading ErrorMessage resets the
			// child's severity to Okay.
			lastSeverity = childInterface.ErrorState;
			if (lastSeverity != Severity.Okay)
				lastMessage = childInterface.ErrorMessage;
			return lastSeverity;
		}
		/// <summary>
		/// Gets the error information about the implemented interface.
		/// This will be a concatenation of informational messages.
		/// </summary>
		/// <param name="errorDescription">The error description.</param>
		/// <returns>Severity.</returns>
		public Severity GetErrorInformation(out string errorDescription)
		{
			errorDescription = lastMessage;
			// This returns the severity recorded by the last creation and then resets it to
			// Okay; the message is not cleared.
			Severity result = lastSeverity;
			lastSeverity = Severity.Okay;
			return result;
		}

		/// <summary>
		/// Creates the type of the fluid.  Not implemented.
		/// </summary>
		/// <param name="externalName">Name of the external.</param>
		/// <param name="parameters">The parameters.</param>
		/// <param name="fluidType">Type of the fluid.</param>
		/// <returns>Severity.</returns>
		public Severity CreateFluidType(string externalName, string[] parameters, out IExternalFluidType fluidType)
		{
			// No fluid type is supplied, yet the call still reports Okay.
			fluidType = null;
			return Severity.Okay;
		}

		public void Dispose()
		{
		}
	}
}
