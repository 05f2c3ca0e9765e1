/*
 * Keeps a bounded stack of undo/redo commands and moves commands between two such stacks. Pushing
 * onto a full stack drops the oldest command and calls its PreDelete first. ExecuteActionCommand
 * pops the top command, runs Unexecute for an undo or Execute otherwise, pushes the command onto
 * the other stack and returns the analyze-and-solve task.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.UndoEngine;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
	[CLSCompliant(false)]
    public class ActionStack : Stack<IUndoRedoCommand>, IActionStack
	{
		private readonly int stackSize;

		public ActionStack(int size)
		{
			this.stackSize = size;
		}

		[CLSCompliant(false)]
		[SuppressMessage("Microsoft.Design", "CA1061", Justification = "This method applies the Template Method pattern.")]
		public new void Push(IUndoRedoCommand command)
		{
			// A capacity of zero makes the stack discard every pushed command.
			if (this.stackSize == 0)
			{
				return;
			}

			if (this.Count == this.stackSize)
			{
				// Example with capacity 3 holding A (bottom), B and C (top), then pushing D: the
				// reversed list is A, B, C. A is removed and gets PreDelete, B and C are pushed
				// back, then D, leaving B, C, D. The re-pushes call this method again, but Count
				// is now below capacity, so no second trim happens.
				List<IUndoRedoCommand> reversedUndoList = this.Reverse().ToList();
				this.Clear();
				var deleteItem = reversedUndoList[0];
				reversedUndoList.RemoveAt(0);
				deleteItem.PreDelete();
				foreach (var item in reversedUndoList)
				{
					this.Push(item);
				}
			}

			base.Push(command);
		}

		[CLSCompliant(false)]
		[SuppressMessage("Microsoft.Design", "CA1061", Justification = "This method applies the Template Method pattern.")]
		public new IUndoRedoCommand Pop()
		{
			return base.Pop();
		}

		public new void Clear()
		{
			if (this.Count > 0)
			{
				base.Clear();
			}
		}

        /// <summary>
        /// Execute Undo or Redo for the top command and move it to the given stack.
        /// </summary>
        [CLSCompliant(false)]
        [SuppressMessage("Microsoft.Design", "CA1062", Justification = "pattern guys checks")]
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> ExecuteActionCommand(IActionStack stack, ActionType performedAction, int sessionId)
        {
			if (this.Count == 0)
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

			// An empty stack returns a completed task above, so this Pop never runs on an empty
			// stack.
			var item = this.Pop();
			var asyncAnalyze = performedAction == ActionType.Undo ? item.Unexecute(sessionId) : item.Execute(sessionId);
			// The command moves to the other stack as soon as its task is created, without waiting
			// for that task to finish.
			stack.Push(item);
			return asyncAnalyze;
		}

		IUndoRedoCommand IActionStack.Peek()
		{
			return this.Peek();
		}
	}
}
