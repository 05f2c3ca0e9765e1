/*
 * Variable template whose primary key is built from its owner's owner name, its owner's name and
 * its own name.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
    public class SystemVariableTemplate : VariableTemplate
    {
        public SystemVariableTemplate(ILmModelBase owner, string name, string variableType) 
            : base(owner, name, variableType)
        {
        }

        /// <summary>
        /// Built on first use and cached in primaryKeyCache for later reads.
        /// </summary>
        public override PrimaryKey PrimaryKey =>
            primaryKeyCache ?? (primaryKeyCache = new PrimaryKey(new[] { Owner.Owner.Name, Owner.Name, Name}));
    }
}
