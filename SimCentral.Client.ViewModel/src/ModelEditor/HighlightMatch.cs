/*
 * Which way a match highlight moves: to the next or previous match.
 */
namespace SimCentral.Client.ViewModel.ModelEditor
{
    public enum HighlightMatch
    {
        Next,
        Previous
    }
}
