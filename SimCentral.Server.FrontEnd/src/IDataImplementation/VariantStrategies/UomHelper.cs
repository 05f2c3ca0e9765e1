/*
 * Converts a value between units where one side may name a slate instead of a unit.
 * GetConvertedValue picks the qualifier that may carry the slate and parses it into a unit and an
 * optional slate name. It then calls UomConverter.Convert, with source and target ordered by
 * fromUnitContainsSlate.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
  using Ixvoto.Utilities.DependencyContainer;
  using SimCentral.Server.LibraryManagement.Shared.Uom;
  using SimCentral.Server.Shared;
  using System;
  using System.Collections.Generic;

  public static class UomHelper
    {
        public static double GetConvertedValue(string toUnitQualifier, string fromUnitQualifier, double value, VariableType variableType, bool fromUnitContainsSlate = false, string simName = "")
        {
            IUomManager uomManager = ServiceProvider.Instance.GetService<IUomManager>();

            string unitsQualifier = fromUnitContainsSlate ? fromUnitQualifier : toUnitQualifier;
            string[] toUnitInfo = unitsQualifier.Split(new []{','});

            IEnumerable<ISlate> localSlates = null;

            string toUnitSlateName;
            // In the "slate:name" form the slate name is taken from the first comma segment, so
            // "slate:SI" gives "SI". The unit itself is then resolved from that slate for the
            // variable type's internal unit and type in the named simulation.
            if (unitsQualifier.StartsWith("slate:", StringComparison.OrdinalIgnoreCase))
            {
                string toUnitCopy = toUnitInfo[0];
                toUnitSlateName = toUnitCopy.Substring("slate:".Length, toUnitCopy.Length - "slate:".Length);
                unitsQualifier = VariantFromVariableUomStrategyV2.Create(uomManager).GetUnit(toUnitSlateName, variableType.InternalUnit, variableType.VarType, simName, localSlates);
            }
            else if (toUnitInfo.Length == 1)
            {
                toUnitSlateName = null;
                unitsQualifier = toUnitInfo[0];
            }
            else
            {
              // This is the "unit,slate:name" form, so "kPa,slate:SI" gives unit "kPa" and slate
              // "SI".
              toUnitSlateName = toUnitInfo[1].Substring("slate:".Length);
              unitsQualifier = toUnitInfo[0];
            }

            // When fromUnitContainsSlate is set, the parsed unit is the source and toUnitQualifier
            // the target. Otherwise the parsed unit is the target and fromUnitQualifier the
            // source.
            value = UomConverter.Convert(fromUnitContainsSlate ? toUnitQualifier : unitsQualifier, fromUnitContainsSlate ? unitsQualifier : fromUnitQualifier, value, variableType.VarType, true, toUnitSlateName, localSlates);
            return value;
        }
    }
}
