using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// A port type of the library, or a port declared in a model type: the variables a stream
    /// carries in or out of a model, with its direction, how many connections it takes and how
    /// its line is drawn.
    /// </summary>
    public class PortType : LmModelBase, IPortType
    {
        public PortType(ISimObject owner, string name)
            : base(owner, name, LmModelImplementationType.Port, null)
        {
        }

        public PortType(ISimObject owner, string name, NameKey nameKey)
            : base(owner, name, LmModelImplementationType.Port, nameKey)
        {
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public PortType(ISimObject owner, string name, LmModelBase source, bool instantiate)
            : base(owner, name, source, LmModelImplementationType.Port, instantiate)
        {
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new PortType(parent, newName, this, false);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitPortType(this);
        }
    }
}
