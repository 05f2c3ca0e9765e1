namespace SimCentral.Client.SimEditor.ViewModel.Service.Print
{
    /// <summary>The paper sizes a page is chosen from: ISO (A series) or US (letter, legal, ANSI).</summary>
    public enum PaperSizeUnit
    {
        Standard,
        US,
    }
}
