/*
 * Turns a requested SimSessionCommand and its arguments into a command object, handing each one
 * the managers and repository this factory was built with. Each Create overload accepts one
 * argument shape and supports only the commands that take that shape. Any other command value
 * throws ArgumentException, so the same enum value can be valid in one overload and rejected in
 * another. The factory only constructs commands: their tasks are created but not started until the
 * caller queues them. The import commands are the exception, because their input stream is already
 * read here.
 */
#region using name changes

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.FrontEnd.Commands.CopyPaste;
using SimCentral.Server.FrontEnd.Commands.Export;
using SimCentral.Server.FrontEnd.Commands.Historian;
using SimCentral.Server.FrontEnd.Commands.Import;
using SimCentral.Server.FrontEnd.Commands.Library;
using SimCentral.Server.FrontEnd.Commands.Uom;
using SimCentral.Server.FrontEnd.Commands.UserRole;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.FrontEnd.Commands.Simulation;
using SimCentral.Server.FrontEnd.Commands.UnitOfWork;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;
using ISimSessionServiceMessages = NextGenServices.Contract.ISimSessionService.Messages;

#endregion using name changes

namespace SimCentral.Server.FrontEnd.Commands
{
	/// <summary>
	///    A collection of routines that can create command.  We use a factory to ease
	///    unit testing and also have an easy place to see what commands are supported
	///    in the server.
	/// </summary>
	public class CommandFactory : ICommandFactory, IDisposable
	{
		private readonly IRoleManager roleManager;
		private readonly ISimulationManager simulationManager;
		private readonly ISimulationRepository simulationRepository;
		private readonly IVersionManager versionManager;
		/// <summary>
		/// Keyed by each action's RelatedSourceId; built once in the constructor and passed
		/// unchanged to every SetEntityCommand.
		/// </summary>
		private readonly IReadOnlyDictionary<int, IEntityActions> entityUpdateCommandMapping;
		private readonly IUomManager uomManager;

		public CommandFactory(IEnumerable<IEntityActions> actions,
			IUomManager uomManager,
			ISimulationRepository rep,
			IVersionManager versionManager,
			IRoleManager roleManager,
			ISimulationManager simulationManager)
		{
			this.uomManager = uomManager;
			simulationRepository = rep;
			this.versionManager = versionManager;
			this.roleManager = roleManager;
			this.simulationManager = simulationManager;
			// The actions sequence is enumerated once here, and an empty sequence gives an empty
			// map. ToDictionary throws ArgumentException if two actions share a RelatedSourceId,
			// so construction fails on duplicates.
			entityUpdateCommandMapping = actions.ToDictionary(a => a.RelatedSourceId);
		}

		/// <summary>
		/// Dispose(bool) is empty, so neither the finalizer nor Dispose releases anything here. A
		/// derived override receives false from the finalizer and true from Dispose.
		/// </summary>
		~CommandFactory()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Commands that need nothing beyond the session; each one gets only the manager it uses,
		/// if any.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail)
		{
			switch(command)
			{
				case SimSessionCommand.DisconnectClient:
					return new DisconnectClientCmd(sessionDetail);

				case SimSessionCommand.ListRoleNames:
					return new ListRoleNamesCmd(sessionDetail, roleManager);

				case SimSessionCommand.ListSlateNames:
					return new ListSlateNamesCmd(sessionDetail, uomManager);

				case SimSessionCommand.ListVariableTypes:
					return new ListVariableTypesCmd(sessionDetail);

				default:
					throw new ArgumentException("Command is not recognized", nameof(command));
			}
		}

		/// <summary>
		/// With a simulation message, only CloseSimulation is accepted.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, ISimSessionServiceMessages.SimulationMsg simulationMessage) =>
			command switch
			{
				SimSessionCommand.CloseSimulation => new CloseSimulationCmd(simulationMessage, sessionDetail),
				_ => throw new ArgumentException("Command is not recognized", nameof(command)),
			};

		/// <summary>
		/// UndoRedo is built from just the message and session. UpdateUnitOfWork also receives the
		/// simulation manager, repository, version manager and role manager.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, ISimSessionServiceMessages.UnitOfWorkMsg unitOfWorkMsg)
		{
			return command switch
			{
				SimSessionCommand.UndoRedo => CreateUndoRedoCmd(sessionDetail, unitOfWorkMsg),
				SimSessionCommand.UpdateUnitOfWork => CreateUpdateUnitOfWorkCmd(sessionDetail, unitOfWorkMsg),
				_ => throw new ArgumentException("Command is not recognized", nameof(command)),
			};
		}

		private static UndoRedoCmd CreateUndoRedoCmd(SessionDetail sessionDetail, ISimSessionServiceMessages.UnitOfWorkMsg unitOfWorkMsg) =>
			new UndoRedoCmd(unitOfWorkMsg, sessionDetail);

		private UpdateUnitOfWorkCmd CreateUpdateUnitOfWorkCmd(SessionDetail sessionDetail, ISimSessionServiceMessages.UnitOfWorkMsg unitOfWorkMsg) =>
			new UpdateUnitOfWorkCmd(simulationManager, unitOfWorkMsg, sessionDetail, simulationRepository, versionManager, roleManager);

		/// <summary>
		/// The copy and paste commands use the simulation passed in by the caller, not one looked
		/// up through simulationManager.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, UnitOfWorkMsg unitOfWorkMsg, ISimulationInternal simulation)
		{
			return command switch
			{
				SimSessionCommand.PasteRecords => new PasteRecordsCmd(unitOfWorkMsg, sessionDetail, simulation),
				SimSessionCommand.PasteSimObject => new PasteSimObjectCmd(unitOfWorkMsg, sessionDetail, simulation),
				SimSessionCommand.CopyRecords => new CopyRecordsCmd(unitOfWorkMsg, sessionDetail, simulation),
				SimSessionCommand.CopySimObject => new CopySimObjectCmd(unitOfWorkMsg, sessionDetail, simulation),
				_ => throw new ArgumentException("Command is not recognized", nameof(command)),
			};
		}

		/// <summary>
		/// OpenSimulation with a name alone lands here; with a name plus two strings it goes to the
		/// five-argument overload, which passes those strings through. This error message includes
		/// the rejected command value.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string name) =>
			command switch
			{
				SimSessionCommand.CreateLibrary => CreateCreateLibraryCmd(sessionDetail, name),
				SimSessionCommand.GetRole => CreateGetRoleCmd(sessionDetail, name),
				SimSessionCommand.OpenSimulation => CreateOpenSimulationCmd(sessionDetail, name),
				SimSessionCommand.GetSlate => CreateGetSlateCmd(sessionDetail, name),
				_ => throw new ArgumentException($"Command is not recognized: {command}", nameof(command)),
			};

		private GetSlateCmd CreateGetSlateCmd(SessionDetail sessionDetail, string name)
		{
			return new GetSlateCmd(name, sessionDetail, uomManager);
		}

		private OpenSimulationCmd CreateOpenSimulationCmd(SessionDetail sessionDetail, string name)
		{
			return new OpenSimulationCmd(name, sessionDetail, versionManager);
		}

		private GetRoleCmd CreateGetRoleCmd(SessionDetail sessionDetail, string name)
		{
			return new GetRoleCmd(name, sessionDetail, roleManager);
		}

		private static CreateLibraryCmd CreateCreateLibraryCmd(SessionDetail sessionDetail, string name)
		{
			return new CreateLibraryCmd(name, sessionDetail);
		}

		/// <summary>
		/// What arg1 and arg2 mean depends on the command. Most pass both as strings, but
		/// DeleteSimulation parses arg2 as a number.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string arg1, string arg2)
		{
			switch(command)
			{
				case SimSessionCommand.CopySimulation:
					return new CopySimulationCmd(arg1, arg2, sessionDetail, simulationRepository);

				case SimSessionCommand.ExportLibrary:
					return new ExportLibraryCmd(arg1, arg2, sessionDetail);

				case SimSessionCommand.ExportSimulation:
					return new ExportSimulationCmd(arg1, arg2, sessionDetail, simulationRepository);

				case SimSessionCommand.LoadHelp:
					return new LoadHelpCmd(arg1, arg2, sessionDetail);

				case SimSessionCommand.MoveSimulation:
					return new MoveSimulationCmd(arg1, arg2, sessionDetail);

				case SimSessionCommand.DeleteSimulation:
					// Invariant-culture parsing turns "42" into 42 and a null arg2 into 0.
					// Non-numeric text throws FormatException and a value outside long's range
					// throws OverflowException; either escapes from Create before the command is
					// built.
					return new DeleteSimulationCmd(arg1, sessionDetail, simulationRepository, versionManager, Convert.ToInt64(arg2, CultureInfo.InvariantCulture));

				default:
					throw new ArgumentException("Command is not recognized", nameof(command));
			}
		}

		/// <summary>
		/// FetchUnitOfWork is accepted both here and in the PrimaryKey overload, and the key type
		/// picks the command class. This variant receives only simulationManager.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, HandleKey handleKey)
		{
			switch(command)
			{
				case SimSessionCommand.FetchUnitOfWork:
					return new FetchHandleKeyUnitOfWorkCmd(handleKey, sessionDetail, simulationManager);

				default:
					throw new ArgumentException("Command is not recognized", nameof(command));
			}
		}

		/// <summary>
		/// The PrimaryKey variant of FetchUnitOfWork also receives uomManager.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, PrimaryKey primaryKey)
		{
			switch(command)
			{
				case SimSessionCommand.FetchUnitOfWork:
					return new FetchNameKeyUnitOfWorkCmd(primaryKey, sessionDetail, simulationManager, uomManager);

				default:
					throw new ArgumentException("Command is not recognized", nameof(command));
			}
		}

		/// <summary>
		/// Both import commands read the stream before they are returned, so a read failure
		/// surfaces as an exception from Create rather than later from the command's task.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string arg1, string arg2, MemoryStream stream)
		{
			switch(command)
			{
				case SimSessionCommand.ImportSimulation:
					{
						var importSimulationCmd = new ImportSimulationCmd(arg1, arg2, sessionDetail, simulationRepository, versionManager);
						importSimulationCmd.ReadImportStream(stream);

						return importSimulationCmd;
					}
				case SimSessionCommand.ImportSimulationExtension:
					{
						var importSimulationExtensionCmd = new ImportSimulationExtensionCmd(arg1, arg2, sessionDetail, simulationRepository, versionManager);
						importSimulationExtensionCmd.ReadImportStream(stream);

						return importSimulationExtensionCmd;
					}
				default:
					throw new ArgumentException("Command is not recognized", nameof(command));
			}
		}

		/// <summary>
		/// ImportLibrary follows the same pattern: it is constructed, its stream is read, and then
		/// it is returned.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string name, MemoryStream stream)
		{
			if(command == SimSessionCommand.ImportLibrary)
			{
				var importLibraryCmd = new ImportLibraryCmd(name, sessionDetail);
				importLibraryCmd.ReadImportStream(stream);

				return importLibraryCmd;
			}

			throw new ArgumentException("Command is not recognized", nameof(command));
		}

		/// <summary>
		/// Only SaveHelp is accepted with this argument list; the help bytes and unit of work are
		/// passed through as given.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string libraryName, string modelName, int version, byte[] helpContent,
			UnitOfWorkMsg work)
		{
			if(command == SimSessionCommand.SaveHelp)
				return new SaveHelpCmd(libraryName, modelName, version, helpContent, work, sessionDetail);

			throw new ArgumentException("Command is not recognized", nameof(command));
		}

		/// <summary>
		/// SetEntityCommand receives the whole RelatedSourceId-to-action map built in the
		/// constructor.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, EntityDataCollection entityData)
		{
			if(command == SimSessionCommand.SetEntityCommand)
				return new SetEntityCommand(simulationManager, entityUpdateCommandMapping, entityData, sessionDetail);

			throw new ArgumentException("Command is not recognized", nameof(command));
		}

		/// <summary>
		/// CreateSimulation ignores name and uses only arg1 and arg2. OpenSimulation passes all
		/// three strings along with versionManager.
		/// </summary>
		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail, string name, string arg1, string arg2)
		{
			return command switch
			{
				SimSessionCommand.CreateSimulation => new CreateSimulationCmd(sessionDetail, arg1, arg2),
				SimSessionCommand.OpenSimulation => new OpenSimulationCmd(name, sessionDetail, arg1, arg2, versionManager),
				_ => throw new ArgumentException("Command is not recognized", nameof(command)),
			};
		}

		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail,
			string ownerName, string ownerType, string objectType, long objectId,
			IReadOnlyDictionary<string, string> options = null)

		{
			// options defaults to null and is forwarded as is. Here and in the next overload, the
			// exception's parameter name is the command's text rather than "command".
			if (command == SimSessionCommand.ExportSimObject)
				return new ExportSimObjectCmd(sessionDetail, simulationManager, ownerName, ownerType, objectType, objectId, options);

			throw new ArgumentException("Command is not recognized", command.ToString());
		}

		public ICommand Create(SimSessionCommand command, SessionDetail sessionDetail,
			string ownerName, string ownerType, string objectType, long objectId,
			Stream stream)
		{
			if(command == SimSessionCommand.ImportSimObject)
			{
				// The stream is passed to the constructor and is also read at once, before the
				// command is returned.
				var importSimObjectCmd = new ImportSimObjectCmd(sessionDetail, simulationManager, ownerName, ownerType, objectType, objectId, stream);
				importSimObjectCmd.ReadImportStream(stream);

				return importSimObjectCmd;
			}

			throw new ArgumentException("Command is not recognized", command.ToString());
		}
	}
}
