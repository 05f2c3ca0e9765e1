/*
 * Declares the variable handler for models. Beyond the generic add, update and remove, it exposes
 * a variable-element handler and creates a Variable from a parsed entity, a name, an object id and
 * an owning model. It also updates an existing variable and parses an entity's string and integer
 * fields into it.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    internal interface IBrowseVariableAttributes : IBrowseTypeAttributes<IModel>
    {
        IBrowseVariableElementAttributes VariableElementAttributes { get; }

        void UpdateVariable(IVariable variable, EntityParser entityParser);

        Variable CreateVariable(EntityParser entityParser, string variablename, long objectid, IModel model);

        void ParseVariableStrings(EntityParser entityParser, IVariable variable);

        void ParseVariableInts(EntityParser entityParser, IVariable variable);
    }
}
