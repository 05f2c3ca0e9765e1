/*
 * Applies a client unit of work to a cut set type and its ordered temperature rows, writing the
 * resulting item messages back into the same UnitOfWorkMsg for the response. UpdateFromUnitOfWork
 * handles removals, then additions, then edits, and revalidates blends and assay types at the end.
 * Rows are chained by consecutive SequenceId: each row's span runs from the previous row's end
 * temperature, or from the type's initial temperature for the first row, to its own end. Editing
 * or removing a row therefore recomputes the increment or cut count of the following row.
 * Validation failures throw ArgumentException carrying a user-facing message built from the
 * constants below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System.Globalization;

namespace SimCentral.Server.LibraryManagement.Engineering.CutSets
{
	public static class CutSetTypeUpdateMethods
	{
		#region Constants

		private const string TooManyCutsEnteredString = "Too many Cuts entered";
		private const string GreaterThanPreviousTemperatureString = "Temperature must be greater than previous temperature";
		/// <summary>
		/// The {0} placeholders are filled by the validation methods with a temperature formatted
		/// "F2" in the invariant culture.
		/// </summary>
		private const string NotLessThanTemperatureString = "Should not be less than {0}";
		private const string NotMoreThanTemperatureString = "Should not be more than {0}";
		private const string LessThanEndTemperatureString = "Should be less than next row End Temperature {0}";
		#endregion Constants

		#region Public Methods

		/// <summary>
		/// The three groups are separate ifs, so one message can trigger several of them and raise
		/// Revision by up to three. StopIntegratingTopObject is called before removals are applied.
		/// Dirty items are processed only when HasOnlyDirtyItems returns true. Blend and assay
		/// validation runs on every call, even when work is null.
		/// </summary>
		public static void UpdateFromUnitOfWork(ICutSetType cutSetType, UnitOfWorkMsg work)
		{
			if (work != null && work.RemovedItems != null)
			{
				cutSetType.StopIntegratingTopObject();
				UpdateRemovedItems(cutSetType, work);
				cutSetType.Revision++;
			}

			if (work != null && work.NewItems != null)
			{
				UpdateNewItems(cutSetType, work);
				cutSetType.Revision++;
			}

			if (work != null && work.HasOnlyDirtyItems())
			{
				UpdateDirtyItems(cutSetType, work);
				cutSetType.Revision++;
			}

			CutSetTypeManager.ValidateBlendsAndAssayTypes(cutSetType.PrimaryKey);
		}

		#endregion Public Methods

		#region Private Methods
		/// <summary>
		/// Only messages whose ItemType is "CutSetTypeTemperature" are handled. Items whose id or
		/// name resolves to no object are skipped.
		/// </summary>
		private static void UpdateDirtyItems(ICutSetType cutSetType, UnitOfWorkMsg work)
		{
			foreach (var itemMsg in work.DirtyItems)
			{
				if (itemMsg.ItemType == "CutSetTypeTemperature")
				{
					var cutSetEndTemperature = (ICutSetTypeTemperature)cutSetType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);
					if (cutSetEndTemperature != null)
					{
						UpdateFromUnitOfWorkDirtyItem(cutSetType, work, itemMsg, cutSetEndTemperature);
					}
				}
			}
		}

		/// <summary>
		/// The incoming values are loaded into the row first. If the edit carries NumberOfCuts or
		/// TemperatureIncrement, DirtyItems is replaced by this row's regenerated message alone.
		/// Otherwise an EndTemperature edit goes through validation and neighbour recalculation. In
		/// both cases the parent's JSON is regenerated and the parent's message is appended after
		/// the row messages.
		/// </summary>
		private static void UpdateFromUnitOfWorkDirtyItem(ICutSetType cutSetType, UnitOfWorkMsg work, ItemMsg itemMsg, ICutSetTypeTemperature cutSetTemperature)
		{
			cutSetTemperature.LoadFrom(itemMsg);
			if ((itemMsg.Ints?.ContainsKey("NumberOfCuts") ?? false) ||
				(itemMsg.Doubles?.ContainsKey("TemperatureIncrement") ?? false))
			{
				work.DirtyItems = new[] { cutSetTemperature.GenerateItemMsg() };
			}
			else if (itemMsg.Doubles != null && itemMsg.Doubles.TryGetValue(nameof(ICutSetTypeTemperature.EndTemperature), out var endTemp))
			{
				UpdateCutSetTemperatureDoubles(cutSetType, work, itemMsg, cutSetTemperature, endTemp);
			}

			cutSetType.GenerateJSONString();
			AddDirtyItemMessage(work, cutSetType.GenerateItemMsg());
		}

		private static void UpdateCutSetTemperatureDoubles(ICutSetType cutSetType, UnitOfWorkMsg work, ItemMsg itemMsg, ICutSetTypeTemperature cutSetTemperature, double endTemp)
		{
			// The previous end in internal units is compared with the raw endTemp. The previous
			// end in display units is the start used to recompute this row's increment or cut
			// count.
			var lowerCutSetEndTemperatureValue = GetPreviousEndTemperatureValueInInternalUnits(cutSetType, cutSetTemperature);
			var nextCutSetTemperature = GetNextCutSetTemperature(cutSetType, cutSetTemperature);
			var lowerCutSetEndTemperatureDisplayValue = GetPreviousEndTemperatureValue(cutSetType, cutSetTemperature);

			ValidateAndUpdateEndTemperature(cutSetType, work, cutSetTemperature, endTemp, lowerCutSetEndTemperatureValue, nextCutSetTemperature, lowerCutSetEndTemperatureDisplayValue);
		}

		private static void ValidateAndUpdateEndTemperature(ICutSetType cutSetType, UnitOfWorkMsg work, ICutSetTypeTemperature cutSetTemperature, double endTemp, double lowerCutSetEndTemperatureValue, ICutSetTypeTemperature nextCutSetTemperature, double lowerCutSetEndTemperatureDisplayValue)
		{
			// Example: previous end 300 and new end 290 is rejected. An equal value passes this
			// check.
			if (lowerCutSetEndTemperatureValue > endTemp)
			{
				throw new ArgumentException(GreaterThanPreviousTemperatureString);
			}

			// The new end may equal the next row's end but not exceed it. The message shows the
			// next row's display value with two decimals.
			if (nextCutSetTemperature != null && endTemp > nextCutSetTemperature.EndTemperature)
			{
				var invalidDisplayValue = StringUtilities.FormatWith(LessThanEndTemperatureString, new object[] { nextCutSetTemperature.EndTemperatureDisplayValue.ToString("F2", CultureInfo.InvariantCulture) });
				throw new ArgumentException(invalidDisplayValue);
			}

			//convert to kelvin for comparison
			var endTemperatureDisplayValue = UomConverter.Convert(cutSetType.TemperatureUnit, "K", endTemp, "Temperature");
			ValidateDependentValuesWithPreviousEndTemperature(cutSetType, cutSetTemperature, endTemperatureDisplayValue);

			if (nextCutSetTemperature != null)
			{
				ValidateDependentValuesWithNextTemperature(cutSetType, nextCutSetTemperature, endTemperatureDisplayValue);
			}

			// This is reached only after every check above has passed without throwing.
			cutSetTemperature.EndTemperature = endTemp;

			UpdateCutSetTemperatureAndAddDirtyItemMessage(cutSetType, work, cutSetTemperature, lowerCutSetEndTemperatureDisplayValue, nextCutSetTemperature);
		}

		/// <summary>
		/// Checks that the next row still has room after this row's end moves. In NumberOfCuts mode
		/// the gap must hold NumberOfCuts minimum increments. In the other mode it must be at least
		/// the next row's TemperatureIncrement. Passing false makes a failure report an upper
		/// bound, "Should not be more than".
		/// </summary>
		public static void ValidateDependentValuesWithNextTemperature(ICutSetType cutSetType, ICutSetTypeTemperature nextCutSetTemperature, double endTemperatureDisplayValue)
		{
			var difference = nextCutSetTemperature.EndTemperatureDisplayValue - endTemperatureDisplayValue;
			if (cutSetType.TemperatureCutType == TemperatureCutTypes.NumberOfCuts)
			{
				ValidateTemperatureIncrement(nextCutSetTemperature, endTemperatureDisplayValue, difference, false);
			}
			else
			{
				var referenceEndTemperature = nextCutSetTemperature.EndTemperatureDisplayValue;
				ValidateNumberOfCuts(nextCutSetTemperature, difference, referenceEndTemperature, false);
			}
		}

		/// <summary>
		/// Same check on the span from the previous end up to the edited end. A failure reports a
		/// lower bound, "Should not be less than".
		/// </summary>
		public static void ValidateDependentValuesWithPreviousEndTemperature(ICutSetType cutSetType, ICutSetTypeTemperature cutSetTemperature, double endTemperatureDisplayValue)
		{
			var previousValue = GetPreviousEndTemperatureValue(cutSetType, cutSetTemperature);

			var difference = endTemperatureDisplayValue - previousValue;
			if (cutSetType.TemperatureCutType == TemperatureCutTypes.NumberOfCuts)
			{
				ValidateTemperatureIncrement(cutSetTemperature, previousValue, difference);
			}
			else
			{
				var referenceEndTemperature = GetPreviousEndTemperatureValue(cutSetType, cutSetTemperature);
				ValidateNumberOfCuts(cutSetTemperature, difference, referenceEndTemperature);
			}
		}


		/// <summary>
		/// Span must be at least one TemperatureIncrement, and a span within 1e-6 of it is accepted
		/// first. Example: increment 5, reference 100, span 4 gives "Should not be less than
		/// 105.00". With the flag false and the row ending at 120, it gives "Should not be more
		/// than 115.00".
		/// </summary>
		private static void ValidateNumberOfCuts(ICutSetTypeTemperature cutSetTemperature, double temperatureDifference, double referenceEndTemperature, bool isComaprePreviousEndTemp = true)
		{
			if (IsDifferenceCloseToMinimumValue(temperatureDifference, cutSetTemperature.TemperatureIncrement))
			{
				return;
			}
			if (temperatureDifference < cutSetTemperature.TemperatureIncrement)
			{
				var errorMesage = isComaprePreviousEndTemp ? StringUtilities.FormatWith(NotLessThanTemperatureString, new object[] { (referenceEndTemperature + cutSetTemperature.TemperatureIncrement).ToString("F2", CultureInfo.InvariantCulture) }) :
					StringUtilities.FormatWith(NotMoreThanTemperatureString, new object[] { (cutSetTemperature.EndTemperatureDisplayValue - cutSetTemperature.TemperatureIncrement).ToString("F2", CultureInfo.InvariantCulture) });
				throw new ArgumentException(errorMesage);
			}
		}

		/// <summary>
		/// Span must be at least NumberOfCuts × MinimumTemperatureIncrement, with no epsilon
		/// tolerance. Example: 4 cuts with a minimum of 0.5 needs 2. A reference of 50 and a span
		/// of 1.5 gives "Should not be less than 52.00".
		/// </summary>
		private static void ValidateTemperatureIncrement(ICutSetTypeTemperature cutSetTemperature, double referenceEndTemperature, double temperatureDifference, bool isComaprePreviousEndTemp = true)
		{
			var minimalDifference = cutSetTemperature.NumberOfCuts * cutSetTemperature.MinimumTemperatureIncrement;
			if (temperatureDifference < minimalDifference)
			{
				var errorMesage = isComaprePreviousEndTemp ? StringUtilities.FormatWith(NotLessThanTemperatureString, new object[] { (referenceEndTemperature + minimalDifference).ToString("F2", CultureInfo.InvariantCulture) }) :
					StringUtilities.FormatWith(NotMoreThanTemperatureString, new object[] { (cutSetTemperature.EndTemperatureDisplayValue - minimalDifference).ToString("F2", CultureInfo.InvariantCulture) });
				throw new ArgumentException(errorMesage);
			}
		}

		/// <summary>
		/// The edited row is recomputed from the previous end. The next row is then recomputed
		/// using the edited row's new end as its start. DirtyItems is replaced with the edited
		/// row's message, and the next row's message is appended after it.
		/// </summary>
		private static void UpdateCutSetTemperatureAndAddDirtyItemMessage(ICutSetType cutSetType, UnitOfWorkMsg work, ICutSetTypeTemperature cutSetTemperature, double lowerCutSetEndTemperature, ICutSetTypeTemperature nextCutSetEndTemperature)
		{
			UpdateTemperatureIncrementAndNumberOfCuts(cutSetType.TemperatureCutType, cutSetTemperature, lowerCutSetEndTemperature);

			work.DirtyItems = new[] { cutSetTemperature.GenerateItemMsg() };

			if (nextCutSetEndTemperature != null)
			{
				UpdateTemperatureIncrementAndNumberOfCuts(cutSetType.TemperatureCutType, nextCutSetEndTemperature, cutSetTemperature.EndTemperatureDisplayValue);

				AddDirtyItemMessage(work, nextCutSetEndTemperature.GenerateItemMsg());
			}
		}

		/// <summary>
		/// Returns true when IsCloseTo judges the values equal within 1e-6. It serves as a
		/// validation tolerance and for snapping increments to the minimum.
		/// </summary>
		private static bool IsDifferenceCloseToMinimumValue(double temperatureDifference,double minimumValue)
		{
			const double epsilon = 0.000001;
			if (temperatureDifference.IsCloseTo(minimumValue, epsilon))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Appends rather than replaces, so earlier entries keep their order. Creates the array
		/// when DirtyItems is null.
		/// </summary>
		public static void AddDirtyItemMessage(UnitOfWorkMsg work, ItemMsg newItemMessage)
		{
			work.DirtyItems = work.DirtyItems is null ? new[] { newItemMessage } :
				work.DirtyItems.Append(newItemMessage).ToArray();
		}

		/// <summary>
		/// Returns the row whose SequenceId is exactly one higher, or null for the last row.
		/// Callers treat null as having no following row to check or recompute.
		/// </summary>
		private static ICutSetTypeTemperature GetNextCutSetTemperature(ICutSetType cutSetType, ICutSetTypeTemperature cutSetTemperature)
		{
			return cutSetType.CutSetTypeTemperaturesDictionary.FirstOrDefault(b => b.SequenceId == cutSetTemperature.SequenceId + 1);
		}

		/// <summary>
		/// Returns the previous row's EndTemperature, or the type's InitialTemperature when no row
		/// has SequenceId - 1.
		/// </summary>
		public static double GetPreviousEndTemperatureValueInInternalUnits(ICutSetType cutSetType, ICutSetTypeTemperature cutSetTemperature)
		{
			//return the previous value
			return cutSetType.CutSetTypeTemperaturesDictionary.FirstOrDefault(b => b.SequenceId == cutSetTemperature.SequenceId - 1)?.EndTemperature
                ?? cutSetType.InitialTemperature;
		}

		/// <summary>
		/// Display-unit counterpart of the method above, falling back to
		/// InitialTemperatureDisplayValue.
		/// </summary>
		public static double GetPreviousEndTemperatureValue(ICutSetType cutSetType, ICutSetTypeTemperature cutSetTemperature)
		{
			//return the previous value
			return cutSetType.CutSetTypeTemperaturesDictionary.FirstOrDefault(b => b.SequenceId == cutSetTemperature.SequenceId - 1)?.EndTemperatureDisplayValue
                ?? cutSetType.InitialTemperatureDisplayValue;
		}

		/// <summary>
		/// In NumberOfCuts mode the cut count is kept and the increment is recomputed. In
		/// IncrementSize mode the increment is kept and the count is recomputed. Any other cut type
		/// leaves the row unchanged.
		/// </summary>
		public static void UpdateTemperatureIncrementAndNumberOfCuts(TemperatureCutTypes temperatureCutType, ICutSetTypeTemperature cutSetTemperature, double previousTemperatureDisplayValue)
		{
			var temperatureDifference = cutSetTemperature.EndTemperatureDisplayValue - previousTemperatureDisplayValue;

			if (temperatureCutType == TemperatureCutTypes.NumberOfCuts)
			{
				UpdateTemperatureIncrement(cutSetTemperature, cutSetTemperature.NumberOfCuts, temperatureDifference);
			}
			else if (temperatureCutType == TemperatureCutTypes.IncrementSize)
			{
				UpdateNumberOfCuts(cutSetTemperature, cutSetTemperature.TemperatureIncrement, temperatureDifference);
			}
		}

		/// <summary>
		/// Example: span 10 with 4 cuts gives 2.5. A result within 1e-6 of
		/// MinimumTemperatureIncrement is snapped to it exactly. A result below it throws "Too many
		/// Cuts entered".
		/// </summary>
		public static void UpdateTemperatureIncrement(ICutSetTypeTemperature cutSetTemperature, int numberOfCuts, double temperatureDifference)
		{

			var tempIncrement = temperatureDifference / numberOfCuts;
			if (IsDifferenceCloseToMinimumValue(tempIncrement, cutSetTemperature.MinimumTemperatureIncrement))
			{
				cutSetTemperature.TemperatureIncrement = cutSetTemperature.MinimumTemperatureIncrement;
			}
			else if (tempIncrement < cutSetTemperature.MinimumTemperatureIncrement)
			{
				throw new ArgumentException(TooManyCutsEnteredString);
			}
			else
			{
				cutSetTemperature.TemperatureIncrement = tempIncrement;
			}
		}

		/// <summary>
		/// Rounds span/increment to the nearest count, then resets the increment to span/count so
		/// the cuts fill the span exactly. Example: span 10, increment 3 gives 3.33, which rounds
		/// to 3 cuts of 3.33. If rounding up pushes the increment below the minimum, the count is
		/// floored instead. Example: span 10, increment 3.6, minimum 3.5 gives 2.78, rounding to 3
		/// would give 3.33, so it uses 2 cuts of 5.
		/// </summary>
		public static void UpdateNumberOfCuts(ICutSetTypeTemperature cutSetTemperature, double tempIncrement, double temperatureDifference)
		{
			var numberOfCuts = temperatureDifference / tempIncrement;
			var numberOfCutsRounded = (int)Math.Round(numberOfCuts);
			var tempIncrementPrime = temperatureDifference / numberOfCutsRounded;
			if (tempIncrementPrime < cutSetTemperature.MinimumTemperatureIncrement)
			{
				numberOfCutsRounded = (int)Math.Floor(numberOfCuts);
				tempIncrementPrime = temperatureDifference / numberOfCutsRounded;

				cutSetTemperature.NumberOfCuts = numberOfCutsRounded;
				cutSetTemperature.TemperatureIncrement = tempIncrementPrime;
			}
			else
			{
				cutSetTemperature.NumberOfCuts = numberOfCutsRounded;
				cutSetTemperature.TemperatureIncrement = tempIncrementPrime;
			}
		}

		/// <summary>
		/// For each temperature item, a SetDefaultCuts flag resets the whole table to defaults;
		/// otherwise one new row is added.
		/// </summary>
		private static void UpdateNewItems(ICutSetType cutSetType, UnitOfWorkMsg work)
		{
			List<ItemMsg> items = new List<ItemMsg>(work.NewItems.Length);

			foreach (var itemMsg in work.NewItems)
			{
				if (itemMsg.ItemType == "CutSetTypeTemperature")
				{
					if (itemMsg.Bools != null && itemMsg.Bools.ContainsKey("SetDefaultCuts"))
					{
						// All existing rows are removed before the defaults are added.
						foreach (var lhs in cutSetType.CutSetTypeTemperaturesDictionary.OrderBy(b => b.SequenceId))
						{
							cutSetType.RemoveSimObject(lhs);
						}

						SetDefaultCutSetTemperatureRecords(cutSetType);

						cutSetType.GenerateJSONString();
						work.DirtyItems = new[] { cutSetType.GenerateItemMsg() };
						// NewItems is replaced by messages for every default row in SequenceId
						// order. The request's Bools, including SetDefaultCuts, are copied onto
						// the first message.
						work.NewItems =
						(from item in cutSetType.CutSetTypeTemperaturesDictionary.OrderBy(item => item.SequenceId)
						 select item.GenerateItemMsg()).ToArray();
						work.NewItems[0].Bools = itemMsg.Bools;

						// CleanItems receives the same set of row messages as NewItems.
						work.CleanItems =
						(from item in cutSetType.CutSetTypeTemperaturesDictionary.OrderBy(item => item.SequenceId)
						 select item.GenerateItemMsg()).ToArray();
					}
					else
					{
						// NewItems is replaced by the single added row's message, and the parent's
						// message is appended to DirtyItems.
						var cutSetTypeTemperature = cutSetType.AddCutSetTypeTemperature();
						work.NewItems = new[] { cutSetTypeTemperature.GenerateItemMsg() };
						cutSetType.GenerateJSONString();
						AddDirtyItemMessage(work, cutSetType.GenerateItemMsg());
					}
				}
			}
		}

		public static void SetDefaultCutSetTemperatureRecords(ICutSetType cutSetType)
		{
			cutSetType.AddDefaultCutSetTypeTemperature();
		}

		/// <summary>
		/// Example: removing row 2 of rows 1 to 4 makes row 3 start from row 1's end, and rows 3
		/// and 4 are renumbered to 2 and 3.
		/// </summary>
		private static void UpdateRemovedItems(ICutSetType cutSetType, UnitOfWorkMsg work)
		{
			foreach (var itemMsg in work.RemovedItems)
			{	
				var cutSetEndTemperature = (ICutSetTypeTemperature)cutSetType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);
				if (cutSetEndTemperature != null)
				{
					// The client's ObjectRevision is checked before anything is changed.
					cutSetEndTemperature.CheckVersionNumbers(itemMsg.ObjectRevision);
					var nextCutSetTemperature = GetNextCutSetTemperature(cutSetType, cutSetEndTemperature);
					if (nextCutSetTemperature != null)
					{
						// The previous end is read before renumbering, while SequenceId - 1 still
						// points at the row before the removed one.
						var lowerCutSetEndTemperatureDisplayValue = GetPreviousEndTemperatureValue(cutSetType, cutSetEndTemperature);
						UpdateTemperatureIncrementAndNumberOfCuts(cutSetType.TemperatureCutType, nextCutSetTemperature, lowerCutSetEndTemperatureDisplayValue);
						UpdateSequenceIdsForRemainingItems(cutSetType, work, cutSetEndTemperature.SequenceId);
					}
					cutSetType.RemoveSimObject(cutSetEndTemperature);
				}
			}

			// The parent is regenerated once, after all removals, and appended to DirtyItems.
			cutSetType.GenerateJSONString();
			AddDirtyItemMessage(work, cutSetType.GenerateItemMsg());
		}

		/// <summary>
		/// Decrements the SequenceId of every row after prevSequenceId in ascending order, keeping
		/// the sequence contiguous. Their messages are appended to any existing DirtyItems.
		/// </summary>
		private static void UpdateSequenceIdsForRemainingItems(ICutSetType cutSetType, UnitOfWorkMsg work, int prevSequenceId)
		{
			var remainingItems = cutSetType.CutSetTypeTemperaturesDictionary.Where(b => b.SequenceId > prevSequenceId).OrderBy(item => item.SequenceId);
			var updatedItems = new List<ItemMsg>(cutSetType.CutSetTypeTemperaturesDictionary.Count);
			foreach (var remainItem in remainingItems)
			{
				--remainItem.SequenceId;
				updatedItems.Add(remainItem.GenerateItemMsg());
			}
			work.DirtyItems = work.DirtyItems is null ? updatedItems.ToArray() : work.DirtyItems.Concat(updatedItems).ToArray();
		}

		/// <summary>
		/// Looks up by handle in PrimaryKeyDictionary first and falls back to a search by name when
		/// that fails or yields null. Returns whatever the name lookup leaves in simObject.
		/// </summary>
		private static ISimObject GetSimObjectByIdOrName(this ICutSetType cutSetType, long objectId, string name)
		{
			ISimObject simObject;
			if (!cutSetType.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out simObject) || simObject == null)
			{
				// Either our object is not in the primary dictionary, or the primary key we received is
				//  not the one on our object.  Either way, search by name in our contained objects.
				cutSetType.TryGetSimObject(name, out simObject);
			}

			return simObject;
		}
		#endregion Private Methods
	}
}
