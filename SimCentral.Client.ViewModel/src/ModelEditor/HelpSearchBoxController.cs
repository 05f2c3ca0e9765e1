namespace SimCentral.Client.ViewModel.ModelEditor
{
    using Infragistics.Controls.Editors;
    using Infragistics.Documents.RichText;
    using SimCentral.Client.Utilities;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Controller class to handle the search functionality in help edit mode
    /// </summary>
    public class HelpSearchBoxController : IDisposable
    {
        /// <summary>
        /// Dispatcher invoke service with a normal priority
        /// </summary>
        private readonly IDispatcherInvoke dispatcherInvoke;

        /// <summary>
        /// Text box where user can search a word in the help
        /// </summary>
        private readonly TextBox searchTextBox;

        /// <summary>
        /// Rich text editor where the help is shown
        /// </summary>
        private readonly XamRichTextEditor richTextEditor;

        /// <summary>
        /// Button to move to the previous highlighted searched string
        /// </summary>
        private readonly Button previousButton;

        /// <summary>
        /// Button to move to the next highlighted searched string
        /// </summary>
        private readonly Button nextButton;

        /// <summary>
        /// View model for showing help in help view pane
        /// </summary>
        private readonly HelpViewModel helpViewModel;

        /// <summary>
        /// Variable to store previous find match. This is required so that
        /// current match found is avoided from being searched again
        /// </summary>
        private DocumentSpan? previousMatchSpan = null;

        /// <summary>
        /// Variable to store the search text that has been previously searched.
        /// This is required so that highlighted matches do not get reset and
        /// thus previous and next button can continue to work on them
        /// </summary>
        private string lastSearchText = string.Empty;

        #region Rtf color style for highlighting
        /// <summary>
        /// Find criteria used when searching for the word
        /// </summary>
        private static readonly FindCriteria FindCriteriaForSearch = new FindCriteria { CaseSensitive = false };

        /// <summary>
        /// CharacterSettings style to highlight search string in yellow
        /// </summary>
        private static readonly CharacterSettings HighlightStyleYellow = new CharacterSettings
        {
            HighlightColor = HighlightColor.Yellow
        };

        /// <summary>
        /// CharacterSettings style to highlight search string to remove all highlights (None)
        /// earlier made by HighlightStyleYellow
        /// </summary>
        private static readonly CharacterSettings HighlightStyleNone = new CharacterSettings
        {
            HighlightColor = HighlightColor.None
        };
        #endregion

        /// <summary>
        /// Initializes a new instance of the HelpSearchBoxController class.
        /// </summary>
        /// <param name="dispatcherInvoke">Instance of IDispatcherInvoke that
        /// can be used to invoke code on the dispatcher thread with normal priority</param>
        /// <param name="searchTextBox">Text box where user can search a word in the help</param>
        /// <param name="richTextEditor">Rich text editor where the help is shown</param>
        /// <param name="previousButton">Used to move to the previous highlighted searched string</param>
        /// <param name="nextButton">Used to move to the next highlighted searched string</param>
        /// <param name="helpViewModel">View model for showing help in help view pane</param>
        public HelpSearchBoxController(
            IDispatcherInvoke dispatcherInvoke,
            TextBox searchTextBox,
            XamRichTextEditor richTextEditor,
            Button previousButton,
            Button nextButton,
            HelpViewModel helpViewModel)
        {
            this.dispatcherInvoke = dispatcherInvoke;

            this.searchTextBox = searchTextBox;
            this.richTextEditor = richTextEditor;
            this.previousButton = previousButton;
            this.nextButton = nextButton;
            this.helpViewModel = helpViewModel;

            // Attach handlers for text box, previous and next buttons
            this.searchTextBox.TextChanged += this.OnSearchBoxTextChanged;
            // Each handler attached here is detached in Dispose; adding one here requires removing
            // it there too.
            this.searchTextBox.PreviewKeyDown += this.OnSearchBoxEnter;
            this.richTextEditor.PreviewKeyDown += this.OnPreviewKeyDown;
            this.previousButton.Click += this.OnPreviousButtonClick;
            this.nextButton.Click += this.OnNextButtonClick;

            // Clear content of the search box
            this.searchTextBox.Text = string.Empty;
            // A transparent inactive selection brush hides the selection once focus moves to the
            // search box, so only the yellow highlight marks the match.
            richTextEditor.SelectionHighlightInactiveBrush = System.Windows.Media.Brushes.Transparent;

            // By default disable the search buttons
            previousButton.IsEnabled = false;
            nextButton.IsEnabled = false;
        }

        /// <summary>
        /// If user presses ctrl+f, then move the focus on the search box
        /// </summary>
        /// <param name="sender">Rich text editor containing help text</param>
        /// <param name="e">Event argument indicating which key was pressed</param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must be exactly Control, so Ctrl+Shift+F and similar combinations are
            // ignored.
            if (e.Key == Key.F && Keyboard.Modifiers == ModifierKeys.Control)
            {
                this.searchTextBox.Focus();
            }
        }

        /// <summary>
        /// When the search text box is changed, enable or disable the navigational buttons
        /// depending on whether match is found in the document. Also highlight the first found node.
        /// </summary>
        /// <param name="sender">Search text box where help text can be searched</param>
        /// <param name="e">Event argument indicating the type of change that occurred</param>
        private void OnSearchBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // If search box does not have the focus, then return
            // this method may be called internally while setting the
            // search text box's text
            if (!this.searchTextBox.IsKeyboardFocusWithin)
            {
                // Text changes made while the box lacks focus, such as the reset in the
                // constructor, do not trigger a search.
                return;
            }

            // Search documents for the specified find text
            // This is done to enable or disable the search next and previous buttons
            int matches = this.richTextEditor.FindReplaceManager.FindInDocument(
                this.searchTextBox.Text,
                out _,
                FindCriteriaForSearch);

            // enable or disable the previous and next button depending on the matches found
            this.EnableOrDisablePreviousAndNextButton(matches);

            // Clear the previous highlights if there is no match found
            // When there is no match found, the search is not called so
            // we need to clear the last found highlights
            if (!this.previousButton.IsEnabled)
            {
                this.ClearPreviousHighlightsKeepingEditFlag();
            }
        }

        /// <summary>
        /// Highlight next if a key enter is pressed to select what has been searched
        /// </summary>
        /// <param name="sender">Search text box where help text can be searched</param>
        /// <param name="e">Event argument indicating which key was pressed</param>
        private void OnSearchBoxEnter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter behaves exactly like the Next button.
                this.MoveAndHighlightMatch(this.searchTextBox.Text, HighlightMatch.Next);
            }
        }

        /// <summary>
        /// Move and highlight the previous match
        /// </summary>
        /// <param name="sender">Search text box where help text can be searched</param>
        /// <param name="e">Event argument indicating the type of button click that occurred</param>
        private void OnPreviousButtonClick(object sender, RoutedEventArgs e)
        {
            this.MoveAndHighlightMatch(this.searchTextBox.Text, HighlightMatch.Previous);
        }

        /// <summary>
        /// Move and highlight the next match
        /// </summary>
        /// <param name="sender">Search text box where help text can be searched</param>
        /// <param name="e">Event argument indicating the type of button click that occurred</param>
        private void OnNextButtonClick(object sender, RoutedEventArgs e)
        {
            this.MoveAndHighlightMatch(this.searchTextBox.Text, HighlightMatch.Next);
        }

        /// <summary>
        /// Clear previously highlighted color from the respective span
        /// </summary>
        public void ClearPreviousHighlights()
        {
            // Highlight none is used to remove all highlight that was applied earlier
            this.richTextEditor.Document.ApplyCharacterSettings(this.richTextEditor.Document.RootNode.Body.GetDocumentSpan(), HighlightStyleNone, out _);
        }

        /// <summary>
        /// Clears the highlights without marking the help as edited: removing highlights changes
        /// character formatting in the document, so the edit flag is saved, cleared and restored
        /// so that the flag ends up as it was before.
        /// </summary>
        private void ClearPreviousHighlightsKeepingEditFlag()
        {
            bool isHelpEdited = this.helpViewModel.IsHelpEdited;
            this.helpViewModel.IsHelpEdited = false;
            this.ClearPreviousHighlights();
            this.helpViewModel.IsHelpEdited = isHelpEdited;
        }

        /// <summary>
        /// Searches for next match based on the search text and highlights it
        /// </summary>
        /// <param name="searchText">String to search in the help text</param>
        /// <param name="highlightMatch">Indicate whether to highlight previous or next match</param>
        private void MoveAndHighlightMatch(string searchText, HighlightMatch highlightMatch)
        {
            // The flag is saved and cleared here and restored at the end, so the highlight
            // formatting applied during navigation leaves IsHelpEdited as it was. Any early
            // exception would skip the restore.
            bool isHelpEdited = this.helpViewModel.IsHelpEdited;
            this.helpViewModel.IsHelpEdited = false;

            // Reset search in case search text has changed. This requires to do
            // a fresh search in the help
            this.ResetSearch(searchText);

            // Search documents for the specified find text
            int matches = this.richTextEditor.FindReplaceManager.FindInDocument(
                searchText,
                out _,
                FindCriteriaForSearch);

            // enable or disable the previous and next button depending on the matches found
            this.EnableOrDisablePreviousAndNextButton(matches);

            // Select the match
            bool isMatchFound = this.IsMatchFound(highlightMatch);

            // In the case below, we need to do a check based on the span that is returned to check
            // if it is not the same because the way find is working highlights the text
            // instead of moving it to the end. Also other issue was that to go to the end we need to
            // press the previous button twice
            FindMatch? currentMatch = this.richTextEditor.FindReplaceManager.Current;
            // True when the selection did not actually move: either the current match equals the
            // stored span, or Previous landed after the stored span (e.g. stored span at offset
            // 40, selection went to offset 80). With no stored span, any successful selection with
            // matches counts as true.
            bool isCurrentMatchLargerThanOldMatch =
                this.previousMatchSpan.HasValue &&
                currentMatch is not null &&
                (DocumentSpan)currentMatch.Span == this.previousMatchSpan ?
                    true :
                    (matches > 0 && isMatchFound && (this.previousMatchSpan.HasValue ? currentMatch is not null && (DocumentSpan)currentMatch.Span > this.previousMatchSpan : true));

            // In the case of next match finding, when the same match or no match is selected
            // the search wraps around to the first match. This is handled here
            bool isCurrentMatchSameAsPreviousMatch = this.previousMatchSpan.HasValue && currentMatch is not null && (DocumentSpan)currentMatch.Span == this.previousMatchSpan ? true : matches > 0 && !isMatchFound;

            // Previous wraps to the last match when it failed to step back; Next wraps to the
            // first match when it repeated or failed. Otherwise the selection just made is kept.
            if ((highlightMatch == HighlightMatch.Previous && isCurrentMatchLargerThanOldMatch) ||
                (highlightMatch != HighlightMatch.Previous && isCurrentMatchSameAsPreviousMatch))
            {
                // A fresh search from the document boundary; this also resets the stored span.
                currentMatch = this.FindCurrentMatch(highlightMatch, currentMatch);
            }

            // if for some reason the match is not found then we need to highlight the previous found match
            if (currentMatch is not null)
            {
                // Remember to store the match span found so that we can avoid matching the same again using Next
                this.previousMatchSpan = (DocumentSpan)currentMatch.Span;
                // The stored span lets the next call detect that the selection did not move and
                // wrap instead.
                this.HighlightCurrentMatch((DocumentSpan)currentMatch.Span);
            }

            // Restores the flag captured on entry, on both the found and not-found paths.
            this.helpViewModel.IsHelpEdited = isHelpEdited;
        }

        /// <summary>
        /// Returns true if the search engine is able to find the match in the document
        /// </summary>
        /// <param name="highlightMatch">Indicate whether to highlight previous or next match</param>
        /// <returns>Returns true if the search engine is able to find the match in the document</returns>
        private bool IsMatchFound(HighlightMatch highlightMatch)
        {
            if (highlightMatch == HighlightMatch.Previous)
            {
                return this.richTextEditor.FindReplaceManager.SelectPreviousMatch();
            }
            else
            {
                return this.richTextEditor.FindReplaceManager.SelectNextMatch();
            }
        }

        /// <summary>
        /// This method actual finds out the match as per the offset in the rich text editor
        /// </summary>
        /// <param name="highlightMatch">Indicate whether to highlight previous or next match</param>
        /// <param name="currentMatch">Returned current highlighted match</param>
        /// <returns>Returned current highlighted match</returns>
        private FindMatch? FindCurrentMatch(HighlightMatch highlightMatch, FindMatch? currentMatch)
        {
            // currentMatch is captured by the lambda; the value returned is whatever the lambda
            // assigned, and if Execute has not yet run it, the argument passed in is returned
            // unchanged.
            this.dispatcherInvoke.Execute(
                () =>
                {
                    // If we are doing searching a fresh
                    // in the document then we have already checked the current
                    // match with the previous match, hence we need to reset
                    // the previous match span to null
                    this.previousMatchSpan = null;

                    // Depending on the find option, we need to iterate to find the matched node
                    // 0 is previous
                    // 1 is next
                    if (highlightMatch == HighlightMatch.Previous)
                    {
                        // Putting the caret at the document's end makes SelectPreviousMatch pick
                        // the last match in the document.
                        this.richTextEditor.Caret.SetDocumentOffset(this.richTextEditor.Document.AggregateOffsetCount);
                        this.richTextEditor.FindReplaceManager.SelectPreviousMatch();
                    }
                    else
                    {
                        // Putting the caret at offset 0 makes SelectNextMatch pick the first match
                        // in the document.
                        this.richTextEditor.Caret.SetDocumentOffset(0);
                        this.richTextEditor.FindReplaceManager.SelectNextMatch();
                    }

                    currentMatch = this.richTextEditor.FindReplaceManager.Current;
                },
                System.Windows.Threading.DispatcherPriority.Background);

            return currentMatch;
        }

        /// <summary>
        /// Resets the search current searched string is not the same as the previous one
        /// </summary>
        /// <param name="searchText">String to search in the help text</param>
        private void ResetSearch(string searchText)
        {
            // Case-insensitive to agree with FindCriteriaForSearch; typing "Flow" after "flow"
            // keeps the current highlight and navigation position.
            if (!string.Equals(this.lastSearchText, searchText, StringComparison.OrdinalIgnoreCase))
            {
                // Remember the last search text
                this.lastSearchText = searchText;

                // Clear the last highlight if the search string
                // is not the same as the one previously searched, this would
                // mean that a fresh search is to be made
                this.ClearPreviousHighlights();
            }
        }

        /// <summary>
        /// Enable or disable the previous and next button depending on the matches found
        /// </summary>
        /// <param name="matches">Total number of matches found</param>
        private void EnableOrDisablePreviousAndNextButton(int matches)
        {
            // Both buttons share one state: enabled only when at least one match exists; zero or a
            // negative count disables both.
            this.previousButton.IsEnabled = matches > 0;
            this.nextButton.IsEnabled = matches > 0;
        }

        /// <summary>
        /// Highlight and select the text at the respective span
        /// </summary>
        /// <param name="span">Document span that shows range of text that needs to be highlighted</param>
        private void HighlightCurrentMatch(DocumentSpan span)
        {
            // Ensure the previous highlight is removed
            this.ClearPreviousHighlights();

            // Highlight in yellow the searched string
            this.richTextEditor.Document.ApplyCharacterSettings(span, HighlightStyleYellow, out _);
        }

        /// <summary>
        /// Detaches all event handlers
        /// </summary>
        public void Dispose()
        {
            // Detaching mirrors the constructor so the controller no longer receives events from
            // controls that outlive it.
            this.searchTextBox.TextChanged -= this.OnSearchBoxTextChanged;
            this.searchTextBox.PreviewKeyDown -= this.OnSearchBoxEnter;
            this.richTextEditor.PreviewKeyDown -= this.OnPreviewKeyDown;
            this.previousButton.Click -= this.OnPreviousButtonClick;
            this.nextButton.Click -= this.OnNextButtonClick;

            // Clear when the help view pane is closed
            this.ClearPreviousHighlightsKeepingEditFlag();
        }
    }
}
