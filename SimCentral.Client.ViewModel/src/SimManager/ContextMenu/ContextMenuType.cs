/*
 * Names the kinds of menu that ISimManagerMenuExtension.ProvideMenuItem receives.
 */
namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    public enum ContextMenuType
    {
        SimManager,
        Model,
        Connector
    }
}
