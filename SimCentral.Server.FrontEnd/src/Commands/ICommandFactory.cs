/*
 * Declares the contract for building an ICommand from a session command plus typed arguments, so
 * the compiler picks the overload from the static types and count of the extra arguments.
 * Overloads with the same parameter count are told apart only by type, which matters when a caller
 * passes null.
 */
using System.IO;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands
{
    /// <summary>
    /// Every overload takes the command and the session first. The command value names the
    /// operation, and the remaining parameters are its arguments.
    /// </summary>
    public interface ICommandFactory
    {
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, SimulationMsg simulationMessage);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, UnitOfWorkMsg unitOfWorkMsg);
        /// <summary>
        /// Chosen for exactly one string. Passing a bare null as the second string of the
        /// Create(string, MemoryStream) form is ambiguous against the two-string overload.
        /// </summary>
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string name);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string arg1, string arg2);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, HandleKey handleKey);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, PrimaryKey primaryKey);
        /// <summary>
        /// A bare null for the stream here is ambiguous against the three-string overload.
        /// </summary>
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string arg1, string arg2, MemoryStream stream);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string name, MemoryStream stream);
        /// <summary>
        /// The only overload carrying an int version and raw byte content, together with a unit of
        /// work.
        /// </summary>
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string libraryName, string modelName, int version, byte[] helpContent, UnitOfWorkMsg work);
        /// <summary>
        /// Two-argument variant of the UnitOfWorkMsg overload, adding the simulation object.
        /// </summary>
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, UnitOfWorkMsg unitOfWorkMsg, ISimulationInternal simulation);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, EntityDataCollection entityData);
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string name, string arg1, string arg2);
        /// <summary>
        /// A bare null as the last argument fails to compile, because it matches both this overload
        /// and the Stream overload below.
        /// </summary>
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string ownerName, string ownerType, string objectType, long objectId, System.Collections.Generic.IReadOnlyDictionary<string, string> options);
        /// <summary>
        /// Takes the base Stream type, unlike the MemoryStream overloads above, so any stream
        /// subtype binds here.
        /// </summary>
        ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string ownerName, string ownerType, string objectType, long objectId, Stream stream);
    }
}
