/*
 * Calculates a phase envelope for a fluid. Calculate parses the specification XML and accepts only
 * a PhaseEnvSpec root. It then serializes the fluid through a visitor and passes both XML inputs
 * to the solution engine's PhaseEnvelopes, which fills curveResult and returns whether the
 * calculation succeeded.
 */
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SolutionEngine;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
  internal class PhaseEnvelopeThermoDiagram : BaseThermoDiagram
  {
    /// Retrieves the error message (always empty for PhaseEnvelopes)
    public override string ErrorMessage => string.Empty;

    /// <inheritdoc />
    public override bool CanSupportDiagram()
    {
      return true;
    }

    /// <inheritdoc />
    /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="specification" /> is not a valid <see cref="T:System.Xml.Linq.XElement"/>
    /// that represents the specification of calculation that we support.</exception>
    public override bool Calculate(IFluidType fluid, string specification, List<SolutionEngine.SolutionEngine.ICurveResult> curveResult)
    {
      try
      {
        var xmlSpec = XElement.Parse(specification);

        if (xmlSpec.Name.LocalName != "PhaseEnvSpec")
        {
          // Only XmlException is caught below, so malformed XML is logged and returns false, while
          // a wrong root element reaches the caller as ArgumentOutOfRangeException.
          throw new ArgumentOutOfRangeException(nameof(specification) ,"We only support phase envelope calculation");
        }

        var visitor = new AssembleXmlMsgVisitor("http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        visitor.FilterComponentsWithIncludedTrue = true;
        fluid.Accept(visitor);

        // The visitor's element holds the XML built during Accept, and it is read only after the
        // visit.
        var config = visitor.element.ToString();

        return CalculatePhaseEnvelope(xmlSpec, config, curveResult);
      }
      catch (System.Xml.XmlException ex)
      {
        LogUtilities.LogError(ex, "Xml error in parsing phase envelope specification data.");
        return false;
      }
    }

    private static bool CalculatePhaseEnvelope(XElement xmlSpecificationData, string config, List<SolutionEngine.SolutionEngine.ICurveResult> curveResult)
    {
      // The engine receives the parsed specification element and the fluid configuration as a
      // string.
      var pe = new SolutionEngine.SolutionEngine.PhaseEnvelopes(xmlSpecificationData, config);

      return pe.CalculatePhaseEnvelope(curveResult);
    }
  }
}
