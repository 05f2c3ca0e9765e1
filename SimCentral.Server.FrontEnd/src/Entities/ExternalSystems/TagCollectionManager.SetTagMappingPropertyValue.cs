using System;
using System.ComponentModel.Composition;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems {
	/// <summary>
	/// TagCollectionManager implements the IDirectAccessManager interface to access
	/// SimCentral TagCollection Engineering entity(s).
	/// </summary>
	// Exported once, with its policy, where TagCollectionManager.cs declares the class.
	public partial class TagCollectionManager : SimulationBasedDirectAccessManagerDeprecated {

		/// <summary>
		/// Applies one property, named by propertyName, to every tag named in the dictionary, under
		/// the simulation lock, then saves once. An unknown propertyName matches no case, so
		/// nothing changes and nothing is saved.
		/// </summary>
		private static void SetTagMappingPropertyValue(
			ISimulation sim,
			ITagCollection tagCollection,
			dynamic tagMappingDataAsDictionary,
			string propertyName) {

			// The revision is read before locking and any edits, and is passed to every save so
			// the save can be compared with the state the update started from.
			int revisionIdFirst = sim.Revision;

			// Every update and the save run inside the lock, which is released even when an entry
			// throws.
			using (new SimulationBuilder.RequiredSimLocker(sim)) {
				switch (propertyName) {
					case "TagScreenedValue": {
							double tagScreenedValue = -9999.0;
							//
							// iterate over multiple dictionary entries
							//
							foreach (var item in tagMappingDataAsDictionary) {
								var key = item.Key;
								// A value that does not parse throws before any lookup. Entries
								// handled earlier in the same call keep their updates, but the
								// save below is never reached for this call.
								if (!Double.TryParse(item.Value, out tagScreenedValue)) {
									throw new ArgumentException("Could not parse number");
								}
								//
								// "Each TagnameTagFullname cannot be identical to an existing TagName or TagFullname" 
								// "TagFullname matches TagName."
								//
								var tagMapping = System.Linq.Enumerable.FirstOrDefault(
									tagCollection.TagMappings.Values, a => a.Tag.FullName == key
									|| (a.Tag.FullName == key || a.Tag.Name == key));

								// An unknown tag name ends the whole batch here. Tags updated
								// earlier in the loop stay changed in memory, but they are not
								// saved by this call.
								if (tagMapping == null) {
									throw new ArgumentException("Could not find tag: " + key);
								} else {
									tagMapping.UpdateTagScreenedValue(tagScreenedValue);
								}
							}
						}
						// The save runs once, after the whole dictionary has been applied, not
						// once per tag. With silentFail set, a save problem is not meant to throw
						// back to the caller.
						DirectAccessUtilMethods.SaveSimulation(sim, revisionIdFirst, silentFail: true);
						break;
					case "TagIfBadQuality": {
							//
							// iterate over multiple dictionary entries
							//
							foreach (var item in tagMappingDataAsDictionary) {
								var key = item.Key;
								// The raw value is passed through without parsing, unlike the
								// numeric cases.
								var tagIfBadQuality = item.Value;
								//
								// "Each TagnameTagFullname cannot be identical to an existing TagName or TagFullname" 
								// "TagFullname matches TagName."
								//
								var tagMapping = System.Linq.Enumerable.FirstOrDefault(
									tagCollection.TagMappings.Values, a => a.Tag.FullName == key
									|| (a.Tag.FullName == key || a.Tag.Name == key));

								if (tagMapping == null) {
									throw new ArgumentException("Could not find tag: " + key);
								} else {
									tagMapping.UpdateTagIfBadQuality(tagIfBadQuality);
								}
							}
						}
						DirectAccessUtilMethods.SaveSimulation(sim, revisionIdFirst, silentFail: true);
						break;
					case "TagLastGoodValue": {
							double tagLastGoodValue = -9999.0;
							//
							// iterate over multiple dictionary entries
							//
							foreach (var item in tagMappingDataAsDictionary) {
								var key = item.Key;
								if (!Double.TryParse(item.Value, out tagLastGoodValue)) {
									throw new ArgumentException("Could not parse number");
								}
								//
								// "Each TagnameTagFullname cannot be identical to an existing TagName or TagFullname" 
								// "TagFullname matches TagName."
								//
								var tagMapping = System.Linq.Enumerable.FirstOrDefault(
									tagCollection.TagMappings.Values, a => a.Tag.FullName == key || (a.Tag.FullName == key || a.Tag.Name == key));
								if (tagMapping == null) {
									throw new ArgumentException("Could not find tag: " + key);
								} else {
									tagMapping.UpdateTagLastGoodValue(tagLastGoodValue);
								}
							}
						}
						DirectAccessUtilMethods.SaveSimulation(sim, revisionIdFirst, silentFail: true);
						break;
					case "Quality":
						foreach (var item in tagMappingDataAsDictionary) {
							//
							// iterate over multiple dictionary entries
							//
							var key = item.Key;
							// The quality text is converted before the tag is looked up, so a bad
							// quality value is caught before an unknown tag name.
							var tagQuality = TagCollectionManager.GetQuality(item.Value);

							//
							// "Each TagnameTagFullname cannot be identical to an existing TagName or TagFullname" 
							// "TagFullname matches TagName."
							//
							var tagMapping = System.Linq.Enumerable.FirstOrDefault(
									tagCollection.TagMappings.Values, a => a.Tag.FullName == key || (a.Tag.FullName == key || a.Tag.Name == key));
							if (tagMapping == null) {
								throw new ArgumentException("Could not find tag: " + key);
							} else {
								// This call gets a quality object, while the same method in the
								// Value case gets a double, so the argument type picks the
								// overload.
								tagMapping.UpdateTag(tagQuality);
							}
						}
						DirectAccessUtilMethods.SaveSimulation(sim, revisionIdFirst, silentFail: true);
						break;
					case "Value": {
							double doubleValue = -9999.0;
							//
							// iterate over multiple dictionary entries
							//
							foreach (var item in tagMappingDataAsDictionary) {
								var key = item.Key;
								if (!Double.TryParse(item.Value, out doubleValue)) {
									throw new System.ArgumentException("Could not parse number");
								}
								//
								// "Each TagnameTagFullname cannot be identical to an existing TagName or TagFullname" 
								// "TagFullname matches TagName."
								//
								var tagMapping = System.Linq.Enumerable.FirstOrDefault(
									tagCollection.TagMappings.Values, a => a.Tag.FullName == key || (a.Tag.FullName == key || a.Tag.Name == key));
								if (tagMapping == null) {
									throw new System.ArgumentException("Could not find tag: " + key);
								} else {
									tagMapping.UpdateTag(doubleValue);
								}
							}
						}
						DirectAccessUtilMethods.SaveSimulation(sim, revisionIdFirst, silentFail: true);
						break;
					case "TagMappingVariableParameterValue":
						// The variable parameter case does its own updating and saving and gets
						// the starting revision. No save follows it here.
						TagCollectionManager.UpdateVariableParameterValue(sim, tagCollection, tagMappingDataAsDictionary, revisionIdFirst);
						break;
					default:
						break;
				}
			} // using...
		} // end SetTagMappingPropertyValue

	} // end class
} // end namespace
