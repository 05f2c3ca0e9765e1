/*
 * Holds one method's overridden bip values for one component tuple: the '#'-separated key is split
 * into Components, and the values live in a dictionary keyed by parameter name.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System.Collections.Generic;
	using System.Linq;

	using Ixvoto.Utilities;

	public class FluidTypeOverriddenBipDataForMethod
	{
		/// <summary>
		/// Public and mutable: callers rewrite it in place, and ComponentPairKey is a separate
		/// property that is not rebuilt from this list here.
		/// </summary>
		public readonly IList<string> Components;

		private readonly Dictionary<string, double> bipData;

		public string ComponentPairKey { get; set; }

		public string MethodName { get; }

		public IList<string> ParameterNames
		{
			get
			{
				// A new list on each call, so callers may remove parameters while looping over it.
				return this.bipData.Keys.ToList();
			}
		}

		public FluidTypeOverriddenBipDataForMethod(string methodName, string componentPairKey, int size = 0)
		{
			AssertUtilities.IsNotNullOrEmpty(methodName, "methodName cannot be null or empty");
			AssertUtilities.IsNotNullOrEmpty(componentPairKey, "componentPairKey cannot be null");

			this.ComponentPairKey = componentPairKey;
			// "A#B" gives [A, B]; a key without '#' gives a single component.
			this.Components = componentPairKey.Split('#').ToList();

			this.MethodName = methodName;
			this.bipData = size > 0 ? new Dictionary<string, double>(size) : new Dictionary<string, double>();
		}

		/// <summary>
		/// The dictionary is presized to the source's parameter count before the values are copied.
		/// </summary>
		public FluidTypeOverriddenBipDataForMethod(FluidTypeOverriddenBipDataForMethod fluidTypeOverriddenBipDataForMethod)
			: this(fluidTypeOverriddenBipDataForMethod.MethodName, fluidTypeOverriddenBipDataForMethod.ComponentPairKey, fluidTypeOverriddenBipDataForMethod.ParameterNames.Count)
		{
			foreach (var bipName in fluidTypeOverriddenBipDataForMethod.ParameterNames)
			{
				this[bipName] = fluidTypeOverriddenBipDataForMethod[bipName];
			}
		}

		public double this[string parameterName]
		{
			get
			{
				return this.GetBipData(parameterName);
			}

			set
			{
				this.bipData[parameterName] = value;
			}
		}

		internal void Remove(string bipName)
		{
			this.bipData.Remove(bipName);
		}

		internal void Update(string bipName, double value)
		{
			this.bipData[bipName] = value;
		}

		private double GetBipData(string parameterName)
		{
			// Reading a missing name adds it with value 0, so a read also grows ParameterNames.
			if (!this.bipData.ContainsKey(parameterName))
			{
				this.bipData.Add(parameterName, 0);
			}

			return this.bipData[parameterName];
		}
	}
}
