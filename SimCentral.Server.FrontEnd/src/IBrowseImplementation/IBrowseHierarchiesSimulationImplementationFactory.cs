/*
 * Supplies what a simulation browse hierarchy needs: functions, called on demand, that list
 * simulation properties and UOM slate names, plus an ISimManagerHelper.
 */
using SimCentral.Server.Repository.Interfaces;
using System;
using System.Collections.Generic;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    [System.CLSCompliant(false)]
    public interface IBrowseHierarchiesSimulationImplementationFactory
    {
        Func<List<ISimulationProperties>> SimRepositoryFunction { get; }
        Func<List<string>> UomSlatesRepositoryFunction { get; }
        ISimManagerHelper SimManagerHelperImplementation { get; }
    }
}
