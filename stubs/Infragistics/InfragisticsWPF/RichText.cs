// Stand-in for Infragistics WPF's rich text editor (XamRichTextEditor with its document, find manager
// and caret; InfragisticsWPF.Controls.Editors.XamRichTextEditor and InfragisticsWPF.Documents.RichText,
// commercial, not served here), over WPF's RichTextBox: the document is the box's text, offsets count
// its characters, a find looks for the text in it (case-insensitive unless asked), the next and
// previous match are taken from the caret, and a highlight colours a span's background.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Infragistics.Documents.RichText
{
    /// <summary>A run of the document's text: its first character's offset and its length.</summary>
    public struct DocumentSpan : IEquatable<DocumentSpan>, IComparable<DocumentSpan>
    {
        public DocumentSpan(int startOffset, int length)
        {
            StartOffset = startOffset;
            Length = length;
        }

        public int StartOffset { get; }

        public int Length { get; }

        public int EndOffset => StartOffset + Length;

        public bool Equals(DocumentSpan other) => StartOffset == other.StartOffset && Length == other.Length;

        public override bool Equals(object obj) => obj is DocumentSpan other && Equals(other);

        public override int GetHashCode() => (StartOffset * 397) ^ Length;

        public int CompareTo(DocumentSpan other) => StartOffset != other.StartOffset ? StartOffset.CompareTo(other.StartOffset) : Length.CompareTo(other.Length);

        public static bool operator ==(DocumentSpan a, DocumentSpan b) => a.Equals(b);

        public static bool operator !=(DocumentSpan a, DocumentSpan b) => !a.Equals(b);

        public static bool operator >(DocumentSpan a, DocumentSpan b) => a.CompareTo(b) > 0;

        public static bool operator <(DocumentSpan a, DocumentSpan b) => a.CompareTo(b) < 0;
    }

    public enum HighlightColor
    {
        None,
        Yellow
    }

    /// <summary>The character formatting applied to a span (only the highlight is kept here).</summary>
    public class CharacterSettings
    {
        public HighlightColor? HighlightColor { get; set; }
    }

    public class FindCriteria
    {
        public bool CaseSensitive { get; set; }
    }

    /// <summary>One place where the searched text stands.</summary>
    public class FindMatch
    {
        public FindMatch(DocumentSpan span)
        {
            Span = span;
        }

        public DocumentSpan? Span { get; }
    }

    public class DocumentBodyNode
    {
        private readonly RichTextDocument document;

        internal DocumentBodyNode(RichTextDocument document)
        {
            this.document = document;
        }

        /// <summary>The span of the whole body.</summary>
        public DocumentSpan GetDocumentSpan() => new DocumentSpan(0, document.AggregateOffsetCount);
    }

    public class DocumentRootNode
    {
        internal DocumentRootNode(RichTextDocument document)
        {
            Body = new DocumentBodyNode(document);
        }

        public DocumentBodyNode Body { get; }
    }

    /// <summary>The editor's document: its text and the formatting applied to spans of it.</summary>
    public class RichTextDocument
    {
        private readonly RichTextBox owner;

        internal RichTextDocument(RichTextBox owner)
        {
            this.owner = owner;
            RootNode = new DocumentRootNode(this);
        }

        public DocumentRootNode RootNode { get; }

        /// <summary>The number of character offsets in the document.</summary>
        public int AggregateOffsetCount => Text.Length;

        internal string Text => new TextRange(owner.Document.ContentStart, owner.Document.ContentEnd).Text;

        /// <summary>Highlights (or clears the highlight of) the span's text.</summary>
        public bool ApplyCharacterSettings(DocumentSpan span, CharacterSettings settings, out string error)
        {
            error = null;
            var range = GetRange(span);
            if (range == null)
            {
                error = "The span lies outside the document.";
                return false;
            }

            var brush = settings?.HighlightColor == HighlightColor.Yellow ? Brushes.Yellow : null;
            range.ApplyPropertyValue(TextElement.BackgroundProperty, brush);
            return true;
        }

        internal TextRange GetRange(DocumentSpan span)
        {
            var start = GetPointer(span.StartOffset);
            var end = GetPointer(span.EndOffset);
            return start == null || end == null ? null : new TextRange(start, end);
        }

        /// <summary>The position before the character at the offset (counted as TextRange.Text counts them).</summary>
        internal TextPointer GetPointer(int offset)
        {
            var pointer = owner.Document.ContentStart;
            int count = 0;
            while (pointer != null)
            {
                var next = pointer.GetNextInsertionPosition(LogicalDirection.Forward);
                if (next == null)
                {
                    return count == offset ? pointer : null;
                }

                int length = new TextRange(pointer, next).Text.Length;
                if (count + length > offset)
                {
                    return pointer;
                }

                count += length;
                pointer = next;
            }

            return null;
        }
    }

    /// <summary>Finds the text's matches and steps through them from the caret.</summary>
    public class FindReplaceManager
    {
        private readonly RichTextDocument document;
        private readonly RichTextCaret caret;
        private readonly List<DocumentSpan> matches = new List<DocumentSpan>();

        internal FindReplaceManager(RichTextDocument document, RichTextCaret caret)
        {
            this.document = document;
            this.caret = caret;
        }

        /// <summary>The match selected last, or null when none is.</summary>
        public FindMatch Current { get; private set; }

        /// <summary>Finds every occurrence of the text; returns their number.</summary>
        public int FindInDocument(string text, out string error, FindCriteria criteria)
        {
            error = null;
            matches.Clear();
            Current = null;
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            var comparison = criteria != null && criteria.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            string content = document.Text;
            for (int index = content.IndexOf(text, comparison); index >= 0; index = content.IndexOf(text, index + text.Length, comparison))
            {
                matches.Add(new DocumentSpan(index, text.Length));
            }

            return matches.Count;
        }

        /// <summary>Selects the first match after the caret; false when there is none.</summary>
        public bool SelectNextMatch() => Select(matches.Find(m => m.StartOffset >= caret.Offset), m => m.StartOffset >= caret.Offset);

        /// <summary>Selects the last match before the caret; false when there is none.</summary>
        public bool SelectPreviousMatch() => Select(matches.FindLast(m => m.EndOffset < caret.Offset), m => m.EndOffset < caret.Offset);

        private bool Select(DocumentSpan match, Predicate<DocumentSpan> found)
        {
            if (!matches.Exists(found))
            {
                return false;
            }

            Current = new FindMatch(match);
            caret.SetDocumentOffset(match.EndOffset);
            return true;
        }
    }

    /// <summary>The editor's insertion point, as an offset into the document.</summary>
    public class RichTextCaret
    {
        private readonly RichTextBox owner;
        private readonly RichTextDocument document;

        internal RichTextCaret(RichTextBox owner, RichTextDocument document)
        {
            this.owner = owner;
            this.document = document;
        }

        public int Offset { get; private set; }

        public void SetDocumentOffset(int offset)
        {
            Offset = Math.Max(0, Math.Min(offset, document.AggregateOffsetCount));
            var pointer = document.GetPointer(Offset);
            if (pointer != null)
            {
                owner.CaretPosition = pointer;
            }
        }
    }
}

namespace Infragistics.Controls.Editors
{
    using Infragistics.Documents.RichText;

    /// <summary>A rich text box with the document, find manager and caret the client uses.</summary>
    public class XamRichTextEditor : RichTextBox
    {
        public XamRichTextEditor()
        {
            Document = new RichTextDocument(this);
            Caret = new RichTextCaret(this, Document);
            FindReplaceManager = new FindReplaceManager(Document, Caret);
        }

        public new RichTextDocument Document { get; }

        public RichTextCaret Caret { get; }

        public FindReplaceManager FindReplaceManager { get; }

        /// <summary>The brush of the selection while the editor does not have the focus.</summary>
        public Brush SelectionHighlightInactiveBrush { get; set; }
    }
}
