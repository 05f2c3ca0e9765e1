/*
 * Exposes databanks keyed by string, each pairing its descriptive info with a component list
 * wrapped in Lazy, together with a settable revision number and reset and reload operations.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids.Component
{
    public interface ILibraryComponentBankRepository
    {
        /// <summary>
        /// Because each list sits in a Lazy, it is built only when its Value is first read.
        /// </summary>
        IReadOnlyDictionary<string, (IDatabankInfo DatabankInfo, Lazy<IReadOnlyList<ILibraryComponentInfo>> LibraryComponents)> Databanks { get; }
        int RevisionNumber { get; set; }

        void Reset();
        void TestReload();
    }
}
