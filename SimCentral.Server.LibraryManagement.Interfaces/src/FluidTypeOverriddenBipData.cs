/*
 * Keeps a fluid type's overridden bip values as a flat list of per-method entries, each keyed by
 * method name and '#'-joined component names. Lookups match names ignoring case and accept
 * reversed pairs and, for four-part keys, swapped 0/2 and 1/3 positions; when nothing matches, an
 * empty entry is created and added. When the requested order is the reverse of the stored order,
 * OverrideBip and RemoveBip swap "ij"/"ji" in the parameter name so that the value lands on the
 * stored orientation. An eNRTL lookup in a new order instead flips the stored data to that order.
 * Entries are dropped when their last parameter is removed or when their component is removed.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;

	using Ixvoto.Utilities;

	public class FluidTypeOverriddenBipData
	{
		/// <summary>
		/// Each orientation suffix maps to the other, so "aij" becomes "aji" and "aji" becomes
		/// "aij".
		/// </summary>
		private static readonly IDictionary<string, string> ReplacementMap = new Dictionary<string, string>
		{
			{ "ij", "ji" },
			{ "ji", "ij" }
		};

		/// <summary>
		/// Holds one entry per method and component tuple, provided entries are added only through
		/// the lookup-or-create helper and the copy constructor.
		/// </summary>
		private readonly IList<FluidTypeOverriddenBipDataForMethod> bipDataCollection;

		public IEnumerable<string> MethodNames
		{
			get
			{
				// Distinct and sorted, but case-sensitive: names differing only in case are listed
				// separately, while GetMethodData matches either of them ignoring case.
				return this.bipDataCollection.Select(i => i.MethodName).Distinct().OrderBy(i => i);
			}
		}

		public FluidTypeOverriddenBipData()
		{
			this.bipDataCollection = new List<FluidTypeOverriddenBipDataForMethod>();
		}

		public FluidTypeOverriddenBipData(FluidTypeOverriddenBipData source)
		{
			this.bipDataCollection = new List<FluidTypeOverriddenBipDataForMethod>(source.bipDataCollection.Count);

			// Names are de-duplicated ignoring case because GetMethodData also matches ignoring
			// case; otherwise "NRTL" and "nrtl" would each pull in both groups and copy them
			// twice.
			foreach (var methodName in source.MethodNames.Distinct(StringComparer.OrdinalIgnoreCase))
			{
				foreach (var methodData in source.GetMethodData(methodName))
				{
					this.bipDataCollection.Add(new FluidTypeOverriddenBipDataForMethod(methodData));
				}
			}
		}

		public void RenameComponent(string oldName, string newName)
		{
			// An empty new name, or a rename that only changes letter case, does nothing.
			if (newName.IsNullOrEmpty() || newName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			foreach (var methodName in this.MethodNames)
			{
				foreach (var item in this.bipDataCollection.Where(i => i.MethodName.Equals(methodName, StringComparison.OrdinalIgnoreCase)))
				{
					for (var i = 0; i < item.Components.Count; i++)
					{
						if (oldName.Equals(item.Components[i], StringComparison.OrdinalIgnoreCase))
						{
							item.Components[i] = newName;
							// The key is rebuilt from the list, so renaming B to C in "A#B" gives
							// "A#C".
							item.ComponentPairKey = string.Join("#", item.Components);
						}
					}
				}
			}
		}

		public IEnumerable<FluidTypeOverriddenBipDataForMethod> GetMethodData(string methodName)
		{
			// Deferred query over the live list, so it reflects later additions and removals.
			return this.bipDataCollection.Where(i => i.MethodName.Equals(methodName, StringComparison.OrdinalIgnoreCase));
		}

		public FluidTypeOverriddenBipDataForMethod GetFluidTypeOverriddenBipDataForMethod(string methodName, string componentPairKey)
		{
			var splitComponentPair = componentPairKey.Split('#');

			FluidTypeOverriddenBipDataForMethod result = null;

			// Two-part keys match in either order and three-part keys only in the given order.
			// Four-part keys let positions 0/2 and 1/3 swap independently, so "A#B#C#D" also finds
			// "C#B#A#D", "A#D#C#B" and "C#D#A#B". Other lengths leave result null here.
			switch (splitComponentPair.Length)
			{
				case 2:
					result = this.bipDataCollection.FirstOrDefault(
						i => i.MethodName.Equals(methodName, StringComparison.OrdinalIgnoreCase) && ((i.Components[0].Equals(splitComponentPair[0], StringComparison.OrdinalIgnoreCase) && i.Components[1].Equals(splitComponentPair[1], StringComparison.OrdinalIgnoreCase)) || (i.Components[0].Equals(splitComponentPair[1], StringComparison.OrdinalIgnoreCase) && i.Components[1].Equals(splitComponentPair[0], StringComparison.OrdinalIgnoreCase))));
					break;
				case 3:
					result = this.bipDataCollection.FirstOrDefault(
						i => i.MethodName.Equals(methodName, StringComparison.OrdinalIgnoreCase) && i.Components[0].Equals(splitComponentPair[0], StringComparison.OrdinalIgnoreCase) && i.Components[1].Equals(splitComponentPair[1], StringComparison.OrdinalIgnoreCase) && i.Components[2].Equals(splitComponentPair[2], StringComparison.OrdinalIgnoreCase));
					break;
				case 4:
					result = this.bipDataCollection.FirstOrDefault(i => i.MethodName.Equals(methodName, StringComparison.OrdinalIgnoreCase) && (((i.Components[0].Equals(splitComponentPair[0], StringComparison.OrdinalIgnoreCase) && i.Components[2].Equals(splitComponentPair[2], StringComparison.OrdinalIgnoreCase)) || (i.Components[0].Equals(splitComponentPair[2], StringComparison.OrdinalIgnoreCase) && i.Components[2].Equals(splitComponentPair[0], StringComparison.OrdinalIgnoreCase))) && ((i.Components[1].Equals(splitComponentPair[1], StringComparison.OrdinalIgnoreCase) && i.Components[3].Equals(splitComponentPair[3], StringComparison.OrdinalIgnoreCase)) || (i.Components[1].Equals(splitComponentPair[3], StringComparison.OrdinalIgnoreCase) && i.Components[3].Equals(splitComponentPair[1], StringComparison.OrdinalIgnoreCase)))));
					break;
			}

			// The helper always returns an entry and adds an empty one when nothing matched, so a
			// lookup alone can grow the collection.
			result = this.GetFluidTypeOverriddenBipDataForMethod(methodName, componentPairKey, splitComponentPair, result);

			return result;
		}

		private FluidTypeOverriddenBipDataForMethod GetFluidTypeOverriddenBipDataForMethod(string methodName, string componentPairKey, string[] splitComponentPair, FluidTypeOverriddenBipDataForMethod fluidTypeOverriddenBipDataForMethod)
		{
			// Alpha-parameter methods keyed by one component are looked up by that component
			// alone.
			if (Constants.AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase) && splitComponentPair.Length == 1)
			{
				fluidTypeOverriddenBipDataForMethod = this.bipDataCollection.FirstOrDefault(i => i.MethodName.Equals(methodName, StringComparison.OrdinalIgnoreCase) && i.Components[0].Equals(splitComponentPair[0], StringComparison.OrdinalIgnoreCase));
			}

			// Example: a request for "A#B#C#D" that matched a stored "C#B#A#D" differs at
			// positions 0 and 2, so A and C are passed on, and every stored entry with C before A,
			// this one included, is flipped. SequenceEqual is case-sensitive but the position
			// check is not, so a difference only in letter case passes an empty list and changes
			// nothing.
			if (methodName.Equals("eNRTL", StringComparison.OrdinalIgnoreCase) && splitComponentPair.Length == 4 && fluidTypeOverriddenBipDataForMethod != null && !splitComponentPair.SequenceEqual(fluidTypeOverriddenBipDataForMethod.Components))
			{
				var reOrdListWith = new List<string>();

				for (var i = 0; i < splitComponentPair.Length; i++)
				{
					if (!splitComponentPair[i].Equals(fluidTypeOverriddenBipDataForMethod.Components[i], StringComparison.OrdinalIgnoreCase))
					{
						reOrdListWith.Add(splitComponentPair[i]);
					}
				}

				this.RefreshOveriddenBipDataForCompReorder(reOrdListWith);
			}

			if (fluidTypeOverriddenBipDataForMethod == null)
			{
				fluidTypeOverriddenBipDataForMethod = new FluidTypeOverriddenBipDataForMethod(methodName, componentPairKey);
				this.bipDataCollection.Add(fluidTypeOverriddenBipDataForMethod);
			}

			return fluidTypeOverriddenBipDataForMethod;
		}

		public void RemoveBip(string methodName, string componentPairKey, string bip)
		{
			var fluidTypeOverriddenBipDataForMethod = this.GetFluidTypeOverriddenBipDataForMethod(methodName, componentPairKey);

			// The name is moved onto the stored orientation, so removing "aij" through a reversed
			// key removes the stored "aji".
			if (!Constants.AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase))
			{
				bip = ValidateIsSymmetryBip(methodName, componentPairKey, bip, fluidTypeOverriddenBipDataForMethod);
			}

			fluidTypeOverriddenBipDataForMethod.Remove(bip);
			// This also discards the empty entry that the lookup creates for an unknown key.
			if (fluidTypeOverriddenBipDataForMethod.ParameterNames.Count == 0)
			{
				this.bipDataCollection.Remove(fluidTypeOverriddenBipDataForMethod);
			}
		}

		public void OverrideBip(string methodName, string componentPairKey, string bip, double value)
		{
			var fluidTypeOverriddenBipDataForMethod = this.GetFluidTypeOverriddenBipDataForMethod(methodName, componentPairKey);

			if (!Constants.AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase))
			{
				bip = ValidateIsSymmetryBip(methodName, componentPairKey, bip, fluidTypeOverriddenBipDataForMethod);
			}
			else if (bip == "Alpha Form")
			{
				// Setting "Alpha Form" resets the entry. PSRK_Alpha loses the old form and c1 to
				// c3 but keeps its other parameters. Any other alpha method gets a fresh empty
				// entry, appended under the requested key.
				if (methodName.Equals("PSRK_Alpha", StringComparison.OrdinalIgnoreCase))
				{
					var paramTobeRemoves = new List<string> { "Alpha Form", "c1", "c2", "c3" };
					foreach (var paramTobeRemove in paramTobeRemoves)
					{
						fluidTypeOverriddenBipDataForMethod.Remove(paramTobeRemove);
					}
				}
				else
				{
					this.bipDataCollection.Remove(fluidTypeOverriddenBipDataForMethod);
					fluidTypeOverriddenBipDataForMethod = new FluidTypeOverriddenBipDataForMethod(methodName, componentPairKey);
					this.bipDataCollection.Add(fluidTypeOverriddenBipDataForMethod);
				}
			}

			fluidTypeOverriddenBipDataForMethod.Update(bip, value);
		}

		private static string ValidateIsSymmetryBip(string methodName, string componentPairKey, string bip, FluidTypeOverriddenBipDataForMethod methodData)
		{
			var splitComponentKey = componentPairKey.Split('#');
			// Swaps only for methods that pass RequiresUpdate and whose stored first two
			// components are the requested ones reversed, e.g. stored "water#ethanol" with key
			// "ethanol#water" turns "aij" into "aji".
			if (BipValueValidator.RequiresUpdate(methodName) && methodData.Components[0].Equals(splitComponentKey[1], StringComparison.OrdinalIgnoreCase) && methodData.Components[1].Equals(splitComponentKey[0], StringComparison.OrdinalIgnoreCase))
			{
				bip = GetSymmetricProperty(bip);
			}

			return bip;
		}

		public void RefreshOveriddenBipDataForCompReorder(IList<string> components)
		{
			var count = components.Count;
			// Visits each unordered pair in list order, n(n-1)/2 calls: [A, B, C] gives (A,B),
			// (A,C), (B,C), and fewer than two names give none.
			for (var i = 0; i < count; i++)
			{
				for (var j = i + 1; j < count; j++)
				{
					this.RefreshOveriddenData(components[i], components[j]);
				}
			}
		}

		private void RefreshOveriddenData(string firstComp, string secondComp)
		{
			foreach (var fluidTypeOverriddenBipDataForMethod in this.bipDataCollection)
			{
				// Two-component entries stored as (second, first) become (first, second) with
				// their parameters renamed; continue skips the eNRTL check, which needs four
				// components.
				if (BipValueValidator.RequiresUpdate(fluidTypeOverriddenBipDataForMethod.MethodName) && fluidTypeOverriddenBipDataForMethod.Components.Count.Equals(2))
				{
					if (fluidTypeOverriddenBipDataForMethod.Components[0].Equals(secondComp, StringComparison.OrdinalIgnoreCase) && fluidTypeOverriddenBipDataForMethod.Components[1].Equals(firstComp, StringComparison.OrdinalIgnoreCase))
					{
						fluidTypeOverriddenBipDataForMethod.Components[0] = firstComp;
						fluidTypeOverriddenBipDataForMethod.Components[1] = secondComp;
						RefreshBip(fluidTypeOverriddenBipDataForMethod);
						continue;
					}
				}

				if (fluidTypeOverriddenBipDataForMethod.MethodName.Equals("eNRTL", StringComparison.OrdinalIgnoreCase) && fluidTypeOverriddenBipDataForMethod.Components.Count.Equals(4))
				{
					// For four-part eNRTL entries the 1/3 positions are tried before 0/2, and at
					// most one of the two pairs is swapped per call.
					if (fluidTypeOverriddenBipDataForMethod.Components[1].Equals(secondComp, StringComparison.OrdinalIgnoreCase) && fluidTypeOverriddenBipDataForMethod.Components[3].Equals(firstComp, StringComparison.OrdinalIgnoreCase))
					{
						fluidTypeOverriddenBipDataForMethod.Components[1] = firstComp;
						fluidTypeOverriddenBipDataForMethod.Components[3] = secondComp;
						RefreshBip(fluidTypeOverriddenBipDataForMethod);
					}
					else if (fluidTypeOverriddenBipDataForMethod.Components[0].Equals(secondComp, StringComparison.OrdinalIgnoreCase) && fluidTypeOverriddenBipDataForMethod.Components[2].Equals(firstComp, StringComparison.OrdinalIgnoreCase))
					{
						fluidTypeOverriddenBipDataForMethod.Components[0] = firstComp;
						fluidTypeOverriddenBipDataForMethod.Components[2] = secondComp;
						RefreshBip(fluidTypeOverriddenBipDataForMethod);
					}
				}
			}
		}

		private static void RefreshBip(FluidTypeOverriddenBipDataForMethod data)
		{
			// The snapshot keeps the old values while every parameter is removed, so a lone "aij"
			// ends up as just "aji" instead of both.
			var copiedData = new FluidTypeOverriddenBipDataForMethod(data);
			foreach (var parameter in data.ParameterNames)
			{
				data.Remove(parameter);
			}

			foreach (var parameter in copiedData.ParameterNames)
			{
				// alphaij and betaij for NRTL/eNRTL and Sij for Wilson keep their names even
				// though they contain "ij"; method names are compared case-sensitively here. Other
				// names swap, so aij=1.2 with aji=0.8 becomes aij=0.8 with aji=1.2.
				if ((data.MethodName == "NRTL" || data.MethodName == "eNRTL") && (parameter == "alphaij" || parameter == "betaij")
					|| data.MethodName == "Wilson" && parameter == "Sij")
				{
					data[parameter] = copiedData[parameter];
				}
				else
				{
					data[GetSymmetricProperty(parameter)] = copiedData[parameter];
				}
			}
		}

		private static string GetSymmetricProperty(string bip)
		{
			// Replaces each non-overlapping match once, left to right, so "tauij" becomes "tauji"
			// and a name such as "c1" passes unchanged.
			var rx = new Regex(string.Join("|", ReplacementMap.Keys));
			return rx.Replace(bip, m => ReplacementMap[m.Value]);
		}

		public void RemovePairData(string compName)
		{
			// Removes entries of any size that name the component ignoring case, one at a time,
			// single-component alpha entries included.
			while (this.bipDataCollection.Any(i => i.Components.Any(__ => __.Equals(compName, StringComparison.OrdinalIgnoreCase))))
			{
				var itemToRemove = this.bipDataCollection.First(i => i.Components.Any(__ => __.Equals(compName, StringComparison.OrdinalIgnoreCase)));
				this.bipDataCollection.Remove(itemToRemove);
			}
		}
	}
}
