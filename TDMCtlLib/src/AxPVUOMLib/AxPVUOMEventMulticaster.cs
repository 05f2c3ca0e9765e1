/*
 * Receives the COM control's unit-change callback and hands it to the owning AxPVUOM wrapper, so
 * that the change reaches .NET code.
 */
using System.Runtime.InteropServices;

namespace AxPVUOMLib
{
    [ClassInterface(ClassInterfaceType.None)]
    public class AxPVUOMEventMulticaster : PVUOMLib._DPVUOMEvents
    {
        private AxPVUOM parent;

        public AxPVUOMEventMulticaster(AxPVUOM parent)
        {
            this.parent = parent;
        }

        public virtual void UnitChanged(int lVal)
        {
            // Wraps the new unit value in an event-args object and passes it on, with the parent
            // as sender.
            _DPVUOMEvents_UnitChangedEvent e = new _DPVUOMEvents_UnitChangedEvent(lVal);
            parent.RaiseOnUnitChanged(parent, e);
        }
    }
}
