/*
 * Drives ActionStack directly with a recording command that logs its Execute, Unexecute and
 * PreDelete calls. One test moves a command from an undo stack to a redo stack and back, then
 * checks the order of the calls. The other pushes more commands than a stack's size allows and
 * checks what the stack keeps and what it drops. It also checks that undoing from a stack that
 * holds nothing leaves the target stack unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using Xunit;

namespace SimCentral.Server.ApplicationServices.Tests
{
    /// <summary>
    /// The undo engine's stacks (ActionStack, as SimulationUndoRedo keeps them): undo runs the top
    /// command backwards and moves it to the redo stack; a full stack drops its oldest command.
    /// </summary>
    public class UndoStackTests
    {
        /// <summary>
        /// Records only those three calls, leaves every other member inert, and returns a completed
        /// task from both run methods.
        /// </summary>
        private sealed class Command : IUndoRedoCommand
        {
            public readonly List<string> Calls = new List<string>();
            public string Tooltip { get; set; }
            public string UserName { get; set; }
            public int SessionId { get; set; }
            public string CustomData { get; set; }
            public void UpdateUoWGroups(UnitOfWorkMsg unitOfWorkMsg) { }
            public Task<AnalyzeAndSolveResult> Execute(int sessionId) { Calls.Add("Execute"); return AnalyzeAndSolveResult.CompletedTask; }
            public Task<AnalyzeAndSolveResult> Unexecute(int sessionId) { Calls.Add("Unexecute"); return AnalyzeAndSolveResult.CompletedTask; }
            public void SetTooltipForNewItem() { }
            public void PreDelete() { Calls.Add("PreDelete"); }
        }

        [Fact]
        public void UndoRunsTheTopCommandBackwardsAndRedoForwards()
        {
            var undo = new ActionStack(5);
            var redo = new ActionStack(5);
            var command = new Command();
            undo.Push(command);

            // The target stack is passed in: undo pops the top command, runs Unexecute on it and
            // pushes it onto redo.
            undo.ExecuteActionCommand(redo, ActionType.Undo, 1).Wait();
            Assert.Empty(undo);
            Assert.Same(command, redo.Peek());

            redo.ExecuteActionCommand(undo, ActionType.Redo, 1).Wait();
            Assert.Equal(new[] { "Unexecute", "Execute" }, command.Calls);
            Assert.Same(command, undo.Peek());
        }

        [Fact]
        public void AFullStackDropsItsOldestCommandAndAZeroSizedOneKeepsNone()
        {
            var stack = new ActionStack(2);
            var commands = Enumerable.Range(0, 3).Select(_ => new Command()).ToList();
            commands.ForEach(stack.Push);

            // The stack enumerates newest first: with size 2 and three pushes, commands 2 and 1
            // stay and command 0 is dropped.
            Assert.Equal(new[] { commands[2], commands[1] }, stack.ToArray());
            // PreDelete is the only call the dropped command receives.
            Assert.Equal(new[] { "PreDelete" }, commands[0].Calls);

            // A size of 0 keeps nothing that is pushed, and undoing from it then leaves the target
            // stack with its two commands and does not throw.
            var none = new ActionStack(0);
            none.Push(new Command());
            Assert.Empty(none);
            none.ExecuteActionCommand(stack, ActionType.Undo, 1).Wait();
            Assert.Equal(2, stack.Count);
        }
    }
}
