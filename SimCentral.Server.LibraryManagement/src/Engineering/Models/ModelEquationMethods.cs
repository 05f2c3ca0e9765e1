namespace SimCentral.Server.LibraryManagement.Engineering.Models;

using System.Collections.Generic;
using System.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

using static Ixvoto.Utilities.Utilities.Extensions;

/// <summary>
/// Static helpers that recheck a model's equations after a batch of edits. SessionService must be
/// set before CheckEquationsAndUpdateUnitOfWork or CheckEquationsFromUnitOfWork is called.
/// </summary>
public static class ModelEquationMethods
{
    public static ICommunication SessionService { get; set; }

    /// <summary>
    /// Check and return the equations that need to have their status updated.
    /// This will modify the Status and ToolTip text appropriately.
    /// </summary>
    /// <param name="equations">The equations to be checked for errors</param>
    public static List<ILmEquation> CheckEquations(IEnumerable<ILmEquation> equations)
    {
        return CheckEquationsStatic(equations);
    }

    /// <summary>
    /// Check and return the equations that need to have their status updated.
    /// This will modify the Status and ToolTip text appropriately.
    /// </summary>
    /// <param name="equations">The equations to be checked for errors</param>
    public static List<ILmEquation> CheckEquationsStatic(IEnumerable<ILmEquation> equations)
    {
        List<ILmEquation> modifiedEquations = new List<ILmEquation>();
        
        // Every equation is checked, and CheckEquation may change its Status and ToolTip even when
        // it is not returned.
        foreach (ILmEquation equation in equations)
        {
            string oldToolTip = equation.ToolTip;
            equation.CheckEquation();
            // A change in tooltip text is taken as the sign that the error status changed, so only
            // equations whose tooltip differs are returned for updating.
            if (oldToolTip != equation.ToolTip)
            {
                modifiedEquations.Add(equation);
            }
        }

        return modifiedEquations;
    }

    /// <summary>
    /// Check that equations are still valid
    /// </summary>
    /// <param name="equations">list of equations</param>
    /// <param name="work">The object that will be updated if any equations have a change in status.</param>
    public static void CheckEquations(IEnumerable<ILmEquation> equations, WorkInProgress work)
    {
        equations.ThrowIfNullArgument(nameof(equations), nameof(CheckEquations));

        // This calls the one-argument overload, which runs the checks and returns only the
        // equations whose tooltip changed.
        foreach (ILmEquation equation in CheckEquations(equations))
        {
            work.AddDirtyItem(equation);
        }
    }


    /// <summary>
    /// Check that equations are still valid and update the unit of work
    /// </summary>
    /// <param name="equations">list of equations</param>
    public static void CheckEquationsAndUpdateUnitOfWork(IEnumerable<ILmEquation> equations)
    {
        equations.ThrowIfNullArgument(nameof(equations), nameof(CheckEquationsAndUpdateUnitOfWork));

        var work = new WorkInProgress();
        CheckEquations(equations, work);
        // The update is sent even when no equation changed.
        SessionService.SendUpdate(work);
    }

    /// <summary>
    /// Only model.Equations is checked here, not the equations of submodels, unlike the recursive
    /// connection check.
    /// </summary>
    public static void CheckEquationsFromUnitOfWork(ILmModelBase model, UnitOfWorkMsg work)
    {
        // renaming or deleting variables or parameters can affect everything, so just check everything
        if (HasRenamedVariablesOrParameters(work) ||
            HasDeletedVariablesOrParameters(work) ||
            HasRenamedSubmodels(work) ||
            HasChangedModelType(work))
        {
            // A rename, a deletion or a type change can invalidate any equation, so all equations
            // are rechecked.
            CheckEquationsAndUpdateUnitOfWork(model.Equations);
            // Returning here stops the check for new items below from sending a second update for
            // the same batch.
            return;
        }

        // adding variables or parameters might resolve errors, so only check equations with errors
        if (HasNewVariablesOrParameters(work))
        {
            // Added variables or parameters can only resolve missing references, so only equations
            // already in error are rechecked.
            CheckEquationsAndUpdateUnitOfWork(model.Equations.Where(e => e.EquationError));
        }
    }

    private static bool HasDeletedVariablesOrParameters(UnitOfWorkMsg work)
    {
        return work?.RemovedItems is not null && work.RemovedItems.Any(wi => wi.ItemType == "Variable" || wi.ItemType == "Parameter");
    }

    private static bool HasNewVariablesOrParameters(UnitOfWorkMsg work)
    {
        return work?.NewItems != null && work.NewItems.Any(wi => wi.ItemType == "Variable" || wi.ItemType == "Parameter");
    }

    /// <summary>
    /// Public, unlike the other predicates; a dirty item counts as a rename only when its Strings
    /// map holds a "Rename" key.
    /// </summary>
    public static bool HasRenamedVariablesOrParameters(UnitOfWorkMsg work)
    {
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => (wi.ItemType == "Variable" || wi.ItemType == "Parameter") && wi.Strings is not null && wi.Strings.ContainsKey("Rename"));
    }

    private static bool HasRenamedSubmodels(UnitOfWorkMsg work)
    {
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => wi.ItemType == "Model" && wi.Strings is not null && wi.Strings.ContainsKey("SubmodelName"));
    }

    private static bool HasChangedModelType(UnitOfWorkMsg work)
    {
        return work?.DirtyItems is not null && work.DirtyItems.Any(wi => wi.ItemType == "Model" && wi.Strings is not null && wi.Strings.ContainsKey("ModelType"));
    }
}
