/*
 * Declares a delegate type whose handlers receive a sender and a _DPVUOMEvents_UnitChangedEvent
 * argument.
 */
namespace AxPVUOMLib {

    public delegate void _DPVUOMEvents_UnitChangedEventHandler(object sender, _DPVUOMEvents_UnitChangedEvent e);
}
