using Ixvoto.Utilities.IData;
using SimCentral.Server.Shared;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SimCentral.Server.FrontEnd.IDataImplementation
{
  /// <summary>
  /// This maps the string values to a item description object
  /// </summary>
  /// <example>Sim Id::SimObject Name.Parameter Name:Property{Unit Qualifier}@Snapshot Name:Time</example>
  public static class ObjectSyntaxMapperV2
  {
    private static readonly Regex SimObjectSearch = new Regex(@"(?<NameSpace>\w+)::(?<SimId>[\w\s\-]+)(\.(?<ObjectName>[\w\s\[\]\.\+\-\*\=\/\@]+))?(:(?<Property>[\w\s]+))?(?<UnitQualifier>\{.*\})?(@(?<SnapshotName>[\$\w\.*\s]+|\"".+\""))?(:(?<TimeValue>-?[\d]*(?:\.[\d]*)?))?", RegexOptions.Compiled);
    private static readonly Regex UnitSearch = new Regex(@"\{(?<UnitQualifier>.*)\}", RegexOptions.Compiled);
    private static readonly Regex SnapshotNameSearch = new Regex(@"^\""?(?<SnapshotName>.*?)\""?$", RegexOptions.Compiled);
    /// <summary>
    /// Matches a leading, optionally negative, integer ending the string or followed by '['; names
    /// starting with digits followed by other characters are not taken as ids.
    /// </summary>
    private static readonly Regex ObjectIdSearch = new Regex(@"(?<ObjectId>^[-]?[\d]+(\[|$))", RegexOptions.Compiled);

    /// <summary>
    /// Maps the specified string value to a item description with the values.
    /// </summary>
    /// <param name="itemName">Name of the item.</param>
    /// <param name="simulationFinderFunc">The simulation finder function using Id.</param>
    /// <param name="simulationFinderByNameFunc">The simulation finder function using Name.</param>
    /// <param name="itemDescription">The item description.</param>
    /// <param name="sim"></param>
    /// <param name="referenceType">The Dynamic Builder reference type; By Name, Sim, Var, Param, Description, PDT Reference</param>
    /// <returns>The simulation name</returns>
    public static NameKey Map(string itemName,
                              Func<long, ISimulation> simulationFinderFunc,
                              Func<string, ISimulation> simulationFinderByNameFunc,
                              out ItemDescriptionV2 itemDescription, out ISimulation sim, ushort referenceType = 0)
    {
      // The description is created even when the simulation is not found, so callers always
      // receive a non-null instance while the key is null.
      itemDescription = new ItemDescriptionV2();
      IDictionary<string, string> keyValuePairs = GetKeyValuePairs(itemName);
      sim = GetSim(keyValuePairs, simulationFinderFunc, simulationFinderByNameFunc);
      // Returns null when the name does not parse, the namespace is not "Sim", or no simulation is
      // found.
      return sim == null ? null : UpdateItemDescriptionProperties(itemDescription, keyValuePairs, sim, referenceType);
    }

    private static NameKey UpdateItemDescriptionProperties(
      ItemDescriptionV2 itemDescription, IDictionary<string, string> keyValuePairs,
      ISimulation sim, ushort referenceType)
    {
      SetProperty(itemDescription, keyValuePairs);
      // Keeps the text inside the outer braces; an absent unit leaves an empty string.
      itemDescription.UnitQualifier = GetTokenValue(keyValuePairs["UnitQualifier"], UnitSearch, "UnitQualifier");
      string snapshotName = GetTokenValue(keyValuePairs["SnapshotName"], SnapshotNameSearch, "SnapshotName");
      // A found snapshot sets ObjectId here, but an object id in the name overrides it later.
      if (!string.IsNullOrEmpty(snapshotName) && sim.TryFindSnapshot(snapshotName, out var snapshot))
      {
        itemDescription.ObjectId = snapshot.ObjectId;
      }

      string objectIdOnly = GetTokenValue(keyValuePairs["ObjectName"].Trim(), ObjectIdSearch, "ObjectId");
      // Strips the '[' that ObjectIdSearch captures when an array element follows the id.
      objectIdOnly = objectIdOnly.Replace("[", "");
      return ProcessNameIdAndKey(itemDescription, keyValuePairs, sim, objectIdOnly, snapshotName, referenceType);
    }

    private static NameKey ProcessNameIdAndKey(ItemDescriptionV2 itemDescription, IDictionary<string, string> keyValuePairs, ISimulation sim, string objectIdOnly, string snapshotName, ushort referenceType)
    {
      string objectPath = ProcessObjectNameAndId(itemDescription, keyValuePairs, objectIdOnly);
      SetTimeValue(itemDescription, keyValuePairs);
      itemDescription.ArrayElementName = SimObjectNameParser.GetElementName(keyValuePairs["ObjectName"], ref objectPath);
      // With an array element present, the object name is replaced by the path left after the
      // element is removed.
      if (!string.IsNullOrEmpty(itemDescription.ArrayElementName) && !string.IsNullOrEmpty(itemDescription.ObjectName))
      {
        itemDescription.ObjectName = objectPath;
      }
      NameKey result = null;
      // Reference types of 100 and above get a key only when an object name is given.
      if (referenceType < 100 || !string.IsNullOrEmpty(itemDescription.ObjectName))
      {
        result = BuildNameKey(keyValuePairs["NameSpace"], sim, objectPath, snapshotName, ref itemDescription);
        itemDescription.ObjectFullKeyName = result;
      }
      return result;
    }

    private static string ProcessObjectNameAndId(ItemDescriptionV2 itemDescription, IDictionary<string, string> keyValuePairs, string objectIdOnly)
    {
      string objectPath = string.Empty;
      if (!string.IsNullOrEmpty(keyValuePairs["ObjectName"]) && string.IsNullOrEmpty(objectIdOnly))
      {
        // A name that is not a plain numeric id is kept as both path and ObjectName.
        itemDescription.ObjectName = objectPath = keyValuePairs["ObjectName"];
      }
      else if (long.TryParse(objectIdOnly, out long objectId))
      {
        //Map PROXY_TYPE Id to OBJECT_TYPE Id
        long mappedObjectId = ProxyObjectId.GetIdFromProxyId(objectId);
        // Numeric ids are translated from proxy to object ids before use as path and ObjectId.
        itemDescription.ObjectId = mappedObjectId;
        objectPath = mappedObjectId.ToString(CultureInfo.InvariantCulture);
      }
      return objectPath;
    }

    private static void SetProperty(ItemDescriptionV2 itemDescription, IDictionary<string, string> keyValuePairs)
    {
      if (!string.IsNullOrEmpty(keyValuePairs["Property"]))
      {
        // Property is upper-cased when parsed; an unknown keyword throws from the dictionary
        // lookup.
        itemDescription.Property = SupportedKeywordMapping.KeywordDictionary[keyValuePairs["Property"]];
      }
    }

    private static void SetTimeValue(ItemDescriptionV2 itemDescription, IDictionary<string, string> keyValuePairs)
    {
      if (double.TryParse(keyValuePairs["TimeValue"], NumberStyles.Float, CultureInfo.InvariantCulture, out double timeValue))
      {
        // Invariant culture keeps '.' as the decimal separator; a bare "-" or "." matches the
        // pattern but is not a number, so no time value is set.
        itemDescription.TimeValue = timeValue;
      }
    }

    /// <summary>
    /// This tries to get the simulation using the sim name or sim Id.
    /// First it'll try with the id else it'll try with the sim name
    /// </summary>
    /// <param name="keyValuePairs">The object syntax.</param>
    /// <param name="simulationFinderFunc">The simulation finder function using Id.</param>
    /// <param name="simulationFinderByNameFunc">The simulation finder function using Name.</param>
    /// <returns></returns>
    private static ISimulation GetSim(IDictionary<string, string> keyValuePairs,
                                      Func<long, ISimulation> simulationFinderFunc,
                                      Func<string, ISimulation> simulationFinderByNameFunc)
    {
      ISimulation result = null;
      // The namespace comparison is ordinal, so "sim" is not accepted.
      if (keyValuePairs != null &&
          keyValuePairs["NameSpace"]
            .Equals("Sim", StringComparison.Ordinal))
      {
        // A numeric SimId is looked up by id; anything else is looked up by name.
        if (long.TryParse(keyValuePairs["SimId"], out var simId))
        {
          result = simulationFinderFunc(simId);
        }
        else
        {
          result = simulationFinderByNameFunc(keyValuePairs["SimId"]);
        }
      }
      return result;
    }

    private static IDictionary<string, string> GetKeyValuePairs(string itemName)
    {
      Match matches = SimObjectSearch.Match(itemName);
      return matches.Success ? GetKeyValuePairs(matches) : null;
    }

    private static IDictionary<string, string> GetKeyValuePairs(Match matches)
    {
      return new Dictionary<string, string>
      {
        ["NameSpace"] = matches.Groups["NameSpace"].Value,
        ["SimId"] = matches.Groups["SimId"].Value,
        ["SnapshotName"] = matches.Groups["SnapshotName"].Value,
        ["UnitQualifier"] = matches.Groups["UnitQualifier"].Value,
        ["ObjectId"] = matches.Groups["ObjectId"].Value,
        ["ArrayElementName"] = matches.Groups["ArrayElementName"].Value,
        ["ObjectName"] = matches.Groups["ObjectName"].Value,
        ["Property"] = matches.Groups["Property"].Value.ToUpperInvariant(),
        ["TimeValue"] = matches.Groups["TimeValue"].Value.ToUpperInvariant()
      };
    }

    /// <summary>
    /// Gets the token value.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="searchPattern">The search pattern.</param>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    private static string GetTokenValue(string token, Regex searchPattern, string key)
    {
      if (string.IsNullOrWhiteSpace(token))
      {
        // Returns the token as given, which may be null or whitespace, rather than an empty
        // string.
        return token;//Token is empty, so nothing to do.
      }
      Match unitInfo = searchPattern.Match(token);
      // A token that does not match yields an empty string.
      return !unitInfo.Success ? string.Empty : unitInfo.Groups[key].Value;
    }

    /// <summary>
    /// Builds the name key for the PDT
    /// </summary>
    /// <param name="simNameSpace">The simulation name space.</param>
    /// <param name="sim">The simulation.</param>
    /// <param name="objectPath">The object path.</param>
    /// <param name="snapshotName">Name of the snapshot.</param>
    /// <param name="description">The description.</param>
    /// <returns></returns>
    private static NameKey BuildNameKey(string simNameSpace, ISimulation sim, string objectPath, string snapshotName, ref ItemDescriptionV2 description)
    {
      PooledStringBuilder nameKeyStringBuilder = PooledStringBuilder.GetInstance();

      StringBuilder index = nameKeyStringBuilder.Builder;
      index.Append(simNameSpace);
      index.Append(':');
      index.Append(sim.Name);
      index.Append('.');

      // Without a snapshot the key is Namespace:Sim.Flowsheet.Path, with trailing dots trimmed,
      // e.g. "Sim:A.F." plus "" gives "Sim:A.F".
      if (string.IsNullOrEmpty(snapshotName))
      {
        index.Append(sim.MainFlowsheet.Name);
        index.Append('.');

        string nameString = GetNameString(objectPath, index);
        // The string is taken before the builder returns to the pool, since the pool may reuse it.
        nameKeyStringBuilder.Free();
        return PrimaryKeyFactory.CreatePrimaryKey(nameString);
      }

      index.Append(snapshotName);

      // With a snapshot the key is Namespace:Sim.Snapshot and the object path is left out of it.
      return BuildSnapshotNameKey(simNameSpace, sim, objectPath, nameKeyStringBuilder.ToStringAndFree(), ref description);
    }

    private static PrimaryKey BuildSnapshotNameKey(string simNameSpace, ISimulation sim, string objectPath, string snapshotName, ref ItemDescriptionV2 description)
    {
      //Snapshots must only have the primary key as the unique name
      PrimaryKey result = new PrimaryKey(snapshotName);
      //But we need the full name to get registered item or object
      description.ObjectFullName = GetNameString(objectPath);

      // ObjectType is set only when the object is found and its item type has a variant strategy;
      // otherwise it stays unset.
      if (((ISimulationInternal)sim).TryGetVariableOrParameterByName(objectPath, out ISimObject simObject))
      {
        SimulationSourceV2.SupportedVariantStrategies.TryGetValue(simObject.ItemType, out IVariantStrategyV2<ISimObject> variantStrategy);
        if (variantStrategy == null)
        {
          LogUtilities.LogInfo("SupportedVariantStrategies doesn't contain entry for SimObject's ItemType {0}.", simObject.ItemType);
          return result;
        }
        description.ObjectType = variantStrategy.GetObjectType(simObject);
        return result;
      }
      return result;
    }

    private static string GetNameString(string objectPath)
    {
      PooledStringBuilder nameKeyStringBuilder = PooledStringBuilder.GetInstance();

      string nameString = GetNameString(objectPath, nameKeyStringBuilder.Builder);
      nameKeyStringBuilder.Free();
      return nameString;
    }

    private static string GetNameString(string objectPath, StringBuilder nameKeyStringBuilder)
    {
      nameKeyStringBuilder.Append(objectPath);

      // Trailing dots are trimmed, so an empty object path leaves no dangling separator.
      return nameKeyStringBuilder.ToString().TrimEnd('.');
    }
  }
}
