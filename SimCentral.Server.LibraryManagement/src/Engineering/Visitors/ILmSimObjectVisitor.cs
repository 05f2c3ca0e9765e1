/*
 * Declares one Visit method per library object kind so a visitor can run kind-specific code
 * through each object's Accept. LoadFromItemMsgVisitor derives from LmSimObjectVisitor and
 * overrides only the kinds it handles.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// A visitor over the library's objects: each library object's Accept calls the method for its
    /// kind. <see cref="LmSimObjectVisitor"/> implements every method as a no-op.
    /// </summary>
    public interface ILmSimObjectVisitor
    {
        /// <summary>
        /// The message loader accepts only ConditionTemplate here and throws ArgumentException for
        /// any other condition implementation.
        /// </summary>
        void VisitCondition(IAbstractCondition abstractCondition);

        void VisitConnection(IConnection connection);

        /// <summary>
        /// The loader passes its running update count in and adds the processor's result to it.
        /// </summary>
        void VisitEquation(ILmEquation equation);

        void VisitEquationTemplate(IEquationTemplate equationTemplate);

        void VisitExternal(IExternal external);

        void VisitExternalDllInterface(IExternalDllInterface externalDllInterface);

        void VisitFluidComponent(IFluidComponent fluidComponent);

        void VisitFluidDisplayItem(IFluidDisplayItem fluidDisplayItem);

        void VisitFluidType(IFluidType fluidType);

        void VisitCurveType(ICurveType curveType);

        void VisitCutSetType(ICutSetType cutSetType);

        void VisitAssayType(IAssayType assayType);

        /// <summary>
        /// The loader applies only the cut set type and blend basis strings to the blend here.
        /// </summary>
        void VisitBlendType(IBlend blendType);

        void VisitBlendAssayType(IBlendAssay blendAssay);

        void VisitGraphicalContainer(IGraphicalContainer graphicalContainer);

        void VisitGraphicalObject(IGraphicalObject graphicalObject);

        void VisitLibrary(ILibrary library);

        void VisitModel(ILmModelBase model);

        /// <summary>
        /// In the loader, this override may start type propagation on the owning model after
        /// loading. VisitModel only loads.
        /// </summary>
        void VisitModelType(IModelType modelType);

        void VisitParameter(IParameter parameter);

        void VisitPortDeclaration(IPortDeclaration portDeclaration);

        void VisitPortType(IPortType portType);

        void VisitVariable(IVariable variable);

        void VisitVariableTemplate(IVariableTemplate variableTemplate);

        void VisitCurveTypeVariable(ICurveTypeVariable curveTypeVariable);

        /// <summary>
        /// The loader leaves these three distillation visits empty, so such objects take no edits
        /// from a message.
        /// </summary>
        void VisitDistillationTemperature(IDistillationTemperature distillationTemperature);

        void VisitDistillationGravity(IDistillationGravity distillationGravity);

        void VisitDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight);

        void VisitCutSetTypeTemperature(ICutSetTypeTemperature cutSetTypeTemperature);

        void VisitCurveTypeCurveSet(ICurveTypeCurveSet curveSet);

        void VisitCurveTypeTable(ICurveTypeTable curveTable);

        void VisitCustomMessageType(ICustomMessageType customMessageType);

        /// <summary>
        /// The loader casts to the concrete Group class, so another IGroup implementation fails
        /// there.
        /// </summary>
        void VisitGroup(IGroup group);
    }
}
