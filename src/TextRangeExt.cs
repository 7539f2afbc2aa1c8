using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows;

namespace RTFEditorEx;

public static class TextRangeExt
{
    /// <summary>
    /// Searches the text in the given range, and returns the first occurrence of the specified search text.
    /// </summary>
    /// <param name="searchRange">The text range to search.</param>
    /// <param name="searchText">The text to search.</param>
    /// <returns>The first occurrence of the specified search text.</returns>
    public static TextRange FindText(this TextRange searchRange, string searchText)
    {
        TextRange txtRange = null;

        // Search for the search text.
        int offset = searchRange.Text.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);

        // Locate the bounds of the search text.
        if (offset >= 0)
        {
            // Get text pointer at search start position.
            TextPointer start = GetTextPositionAtOffset(searchRange.Start, offset);

            // Get text pointer at search end position.
            TextPointer end = GetTextPositionAtOffset(start, searchText.Length);

            txtRange = new TextRange(start, end);
        }

        // Returns the search result text range.
        return txtRange;
    }

    /// <summary>
    /// Retrieves a text position at the specified offset from a start position.
    /// </summary>
    /// <param name="position">The start position.</param>
    /// <param name="offset">The offset, in characters, to search.</param>
    /// <returns>A text position at the specified offset from the start position.</returns>
    private static TextPointer GetTextPositionAtOffset(
        this TextPointer position,
        int offset)
    {
        // Each step moves from the last tested position, so the loop advances one context position
        // at a time until the document ends.
        for (TextPointer nextPos = position;
            nextPos != null;
            nextPos = position.GetNextContextPosition(LogicalDirection.Forward))
        {
            // Assign next position so it can be tested.
            position = nextPos;

            var adjacent = position.GetAdjacentElement(LogicalDirection.Forward);
            var context = position.GetPointerContext(LogicalDirection.Forward);

            switch (context)
            {
                // Test if next context position is text.
                case TextPointerContext.Text:

                    // Get length of text run.
                    int runLength = position.GetTextRunLength(LogicalDirection.Forward);

                    // Offset equal to the run length returns the run's end, so a match ending
                    // exactly at a run boundary lands on that boundary.
                    if (offset <= runLength)
                        return position.GetPositionAtOffset(offset);
                    else
                    {
                        offset -= runLength;
                    }
                    break;

                // Test if next context position is the start of an embedded object's container or
                // of a list item, whose marker is part of the range's text.
                case TextPointerContext.ElementStart:

                    if (adjacent is InlineUIContainer)
                    {
                        // Decrement by symbol length (embedded object).
                        offset--;
                    }
                    else if (adjacent is ListItem li)
                    {
                        var listItemRange = new TextRange(li.ElementStart, li.ElementEnd);
                        // The list marker text is taken to end at the first tab; the marker and
                        // tab are subtracted, and a list item with no tab subtracts nothing.
                        int liOffset = listItemRange.Text.IndexOf('\t');
                        if (liOffset < 0) break;
                        offset -= (liOffset + 1);
                    }
                    break;

                // A paragraph's end stands for the line break that follows it in the range's text.
                case TextPointerContext.ElementEnd:
                    if (adjacent is Paragraph)
                        offset -= 2;
                    break;
            }
        }

        // Reaching the end of the document returns the last position visited rather than null.
        return position;
    }
}
