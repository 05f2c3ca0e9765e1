namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    /// <summary>
    /// Marks the options of the Edge login dialog.
    /// </summary>
    public interface ILoginDialogOptions
    {
    }
}
