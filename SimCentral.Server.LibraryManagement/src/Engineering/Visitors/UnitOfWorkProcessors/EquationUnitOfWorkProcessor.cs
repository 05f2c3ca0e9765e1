/*
 * Copies equation fields between a unit-of-work ItemMsg and an ILmEquation. LoadFrom applies
 * incoming keys and adds to the caller's running update count. It rechecks the equation and writes
 * back its tooltip, and propagates to the owner model when the total count is nonzero.
 * AssembleItemMsg fills an outgoing message from the equation's current state.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;

    /// <summary>
    /// Class that contains functionality for LmEquation to process a UnitOfWork message.
    /// </summary>
    public static class EquationUnitOfWorkProcessor
    {
        /// <summary>
        /// Loads the specified equation.
        /// </summary>
        /// <param name="equation">The equation.</param>
        /// <param name="message">The message.</param>
        /// <param name="updateCount">The update count.</param>
        /// <returns></returns>
        public static int LoadFrom(ILmEquation equation, ItemMsg message, int updateCount)
        {
            // get all dirty items contained in this message
            if (message.Strings != null)
            {
                string strValue;
                // Each key found adds one to the count passed in by the caller, so the return
                // value is a running total.
                if (message.Strings.TryGetValue("Formula", out strValue))
                {
                    equation.Formula = strValue;
                    updateCount++;
                }

                var model = (LmModelBase)equation.Owner;
                // The equation is checked whenever Strings is present, even without a "Formula"
                // key. The tooltip is captured before the iterator expressions below are applied.
                equation.CheckEquation();
                message.Strings["ToolTip"] = equation.ToolTip;

                string startIteratorExpressionValue;
                if (message.Strings.TryGetValue("StartIteratorExpression", out startIteratorExpressionValue))
                {
                    equation.StartIteratorExpression = startIteratorExpressionValue;
                    updateCount++;
                }

                string endIteratorExpressionValue;
                if (message.Strings.TryGetValue("EndIteratorExpression", out endIteratorExpressionValue))
                {
                    equation.EndIteratorExpression = endIteratorExpressionValue;
                    updateCount++;
                }

                var ownerModel = (ILmModelBase)equation.Owner;
                // The count here includes the caller's incoming value. If the caller passes 1 and
                // the message holds no recognised keys, propagation still runs.
                if (ownerModel != null && updateCount > 0)
                {
                    if (ownerModel.NeedPropagation)
                    {
                        ownerModel.CompileAndValidateForTypePropagation();
                        ownerModel.UpdateReference(PropagationReason.ItemRemoveItem, PropagationTarget.Equations, equation.ObjectId);
                    }
                }
            }

            // The error flag is reported even when the message has no Strings.
            message.AddBool("Error", equation.EquationError);

            return updateCount;
        }

        /// <summary>
        /// Assembles the item MSG.
        /// </summary>
        /// <param name="equation">The equation.</param>
        /// <param name="item">The item.</param>
        public static void AssembleItemMsg(ILmEquation equation, ItemMsg item)
        {
            item.AddString("Formula", equation.Formula);
            item.AddString("StartIteratorExpression", equation.StartIteratorExpression);
            item.AddString("EndIteratorExpression", equation.EndIteratorExpression);
            item.AddString("ToolTip", equation.ToolTip);
            // The error type enum is sent by name through ToString.
            item.AddString("EquationErrorType", equation.EquationErrorType.ToString());
            item.AddBool("Error", equation.EquationError);
        }
    }
}
