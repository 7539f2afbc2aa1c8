using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RTFEditorEx;

public static class TextCategoryHelper
{
    /// <summary>
    /// The value inherits down the element tree, so a run without a local value reports the
    /// category of its nearest ancestor that has one.
    /// </summary>
    public static readonly DependencyProperty TextCategoryProperty =
        DependencyProperty.RegisterAttached(
            "TextCategory",
            typeof(string),
            typeof(TextCategoryHelper),
            new FrameworkPropertyMetadata(
                DefaultCategory,
                FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Read only once, when the static property metadata is built; assigning it later does not
    /// change the registered default.
    /// </summary>
    public static string DefaultCategory { get; set; }

    // Caret marker character
    public const string MarkerText = "\u200B";

    /// <summary>
    /// 1) Sets the "TextCategory" property on all text elements that the given range passes through.
    /// 
    /// 2) If the range is empty (caret only), we check 
    /// the run containing the caret and set its property so that future typed text 
    /// also has that property.
    /// </summary>
    public static void SetTextCategory(TextRange range, string value)
    {
        if (range == null)
            throw new ArgumentNullException(nameof(range));

        TextPointer current = range.Start;
        TextPointer endPointer = range.End;

        // If there's no selection—just a caret—just direct-set the run:
        if (range.IsEmpty)
        {
            // On a caret inside a Run only that whole run is tagged; a caret between elements tags
            // nothing.
            if (current.Parent is Run singleRun)
            {
                singleRun.SetValue(TextCategoryProperty, value);
            }
            return;
        }

        // Otherwise, iterate over all text elements within the range
        while (current != null && current.CompareTo(endPointer) < 0)
        {
            // Tags every element the range touches at any structural position, including whole
            // paragraphs, so partly covered runs are tagged in full.
            if (current.Parent is TextElement element)
            {
                element.SetValue(TextCategoryProperty, value);
            }

            // Move on to next structural position
            current = current.GetNextContextPosition(LogicalDirection.Forward);
        }
    }

    /// <summary>
    /// Sets the category on the selection, splitting partially selected runs so that the category 
    /// covers the selected portion exactly. The split pieces are returned in nonSelectedRanges.
    /// </summary>
    /// <param name="userSelection">The user's selection</param>
    /// <param name="category">The new category to apply</param>
    /// <returns>A new TextRange exactly covering the portion that got updated (or null if none)</returns>
    public static TextRange SetTextCategoryWithSplitting(TextRange userSelection, string category, out List<TextRange> nonSelectedRanges)
    {
        if (userSelection == null)
            throw new ArgumentNullException(nameof(userSelection));

        nonSelectedRanges = new List<TextRange>();

        if (userSelection.IsEmpty)
        {
            // caret only, revert to old approach
            if (userSelection.Start.Parent is Run singleRun)
            {
                singleRun.SetValue(TextCategoryProperty, category);
            }
            return null;
        }

        // Materialized before splitting, because splitting replaces runs in the tree and would
        // disturb a lazy walk over it.
        var runs = GetRunsOverlappingRange(userSelection).Reverse().ToList();

        if (runs.Count == 0)
        {
            return null;
        }

        TextPointer contextStart = userSelection.Start.DocumentStart;

        // Offsets from the document start count symbols, not characters, so they stay comparable
        // across runs only while measured against the same document.
        int selStartOffset = contextStart.GetOffsetToPosition(userSelection.Start);
        int selEndOffset = contextStart.GetOffsetToPosition(userSelection.End);

        List<Run> newSelectedRuns = new List<Run>();

        foreach (var run in runs)
        {
            // Offsets are measured once up front; runs are split from last to first, since a split
            // adds symbols and so moves every run after it.
            List<Run> fromThisRun = TripleSplitRun(
                originalRun: run,
                selStartOffset: selStartOffset,
                selEndOffset: selEndOffset,
                category: category,
                nonSelectedPortions: out var runNonSel
            );
            newSelectedRuns.AddRange(fromThisRun);

            nonSelectedRanges.AddRange(runNonSel.Select(r => new TextRange(r.ContentStart, r.ContentEnd)));
        }

        if (newSelectedRuns.Count > 0)
        {
            // New runs are not in document order across paragraphs, so the earliest start and
            // latest end are chosen by comparison rather than by list position.
            TextPointer earliest = newSelectedRuns.Select(r => r.ContentStart).OrderBy(p => p, new TextPointerComparer()).First();
            TextPointer latest = newSelectedRuns.Select(r => r.ContentEnd).OrderByDescending(p => p, new TextPointerComparer()).First();

            // Guards against an empty or inverted result; for example a single middle piece of
            // length zero yields no range.
            if (earliest.CompareTo(latest) < 0)
            {
                return new TextRange(earliest, latest);
            }
        }

        return null;
    }

    public static Run InsertMarkerRun(RichTextBox rtb)
    {
        // 1) Grab the caret
        TextPointer caret = rtb.CaretPosition;
        // Moves the caret forward when it sits on a structural boundary, so text can be inserted
        // there.
        if (!caret.IsAtInsertionPosition)
            caret = caret.GetInsertionPosition(LogicalDirection.Forward);

        // 2) Create the marker run and insert it, with its zero-width char, at the caret
        var markerRun = new Run(MarkerText, caret);
        markerRun.SetValue(FrameworkElement.TagProperty, "CaretMarker");

        // Return the tagged marker run if found, otherwise the created one
        var existing =
            caret.Paragraph
                ?.Inlines.OfType<Run>()
                .FirstOrDefault(r =>
                    r.Text.Contains(MarkerText)
                    && (string)r.GetValue(FrameworkElement.TagProperty) == "CaretMarker");

        return existing ?? markerRun;
    }

    public static void FindMarkerRunAndRestoreCaret(RichTextBox rtb)
    {
        // If you can reliably store a reference to the marker run,
        // you can skip searching and just move the caret to that run.
        // Here, we show a simple search pattern:

        var markerRun = FindMarkerRun(rtb.Document);
        if (markerRun != null)
        {
            // Move the caret to the run’s content start
            rtb.CaretPosition = markerRun.ContentStart;

            // Remove the zero-width char now
            markerRun.Text = markerRun.Text.Replace(MarkerText, "");

            // Empties only the marker run; a run that held other text keeps that text.
            if (string.IsNullOrEmpty(markerRun.Text))
            {
                // If the run is now empty, remove it
                if (markerRun.Parent is Paragraph p)
                {
                    p.Inlines.Remove(markerRun);
                }
            }
        }
    }

    /// <summary>
    /// Looks only at top-level paragraphs; runs inside lists, tables or spans are not found.
    /// </summary>
    private static Run FindMarkerRun(FlowDocument doc)
    {
        // Typical approach: iterate over all paragraphs, all runs...
        foreach (var block in doc.Blocks)
        {
            if (block is Paragraph par)
            {
                foreach (var inline in par.Inlines)
                {
                    if (inline is Run r && r.GetValue(FrameworkElement.TagProperty) as string == "CaretMarker")
                    {
                        return r;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Splits 'originalRun' into up to 3 Run objects, based on selection offsets.
    /// Those in the selection get category = 'category'; those outside remain old category.
    /// 
    /// </summary>
    private static List<Run> TripleSplitRun(
        Run originalRun,
        int selStartOffset,
        int selEndOffset,
        string category,
        out List<Run> nonSelectedPortions)
    {
        var newlySelectedRuns = new List<Run>();
        nonSelectedPortions = new List<Run>();

        var parentPara = originalRun.Parent as Paragraph;
        // Runs nested in a Span or other inline container are not split and are not reported.
        if (parentPara == null)
            return newlySelectedRuns;

        if (String.IsNullOrEmpty(originalRun.Text))
            return newlySelectedRuns;

        TextPointer contextStart = originalRun.ContentStart.DocumentStart;

        // Run bounds use the same document-start origin as the selection offsets, so both can be
        // compared directly.
        int rStart = contextStart.GetOffsetToPosition(originalRun.ContentStart);
        int rEnd = contextStart.GetOffsetToPosition(originalRun.ContentEnd);

        // skip if no overlap
        if (rEnd <= selStartOffset || rStart >= selEndOffset)
            return newlySelectedRuns;

        int splitStart = Math.Max(rStart, selStartOffset);
        int splitEnd = Math.Min(rEnd, selEndOffset);

        var fullText = originalRun.Text;
        int len1 = splitStart - rStart;
        // For run 10..20 and selection 14..17, lengths are 4, 3 and 3.
        int len2 = splitEnd - splitStart;
        int len3 = rEnd - splitEnd;

        // Read through inheritance, so the outer pieces get a local copy of a category the
        // original run may only have inherited.
        string oldCategory = (string)originalRun.GetValue(TextCategoryHelper.TextCategoryProperty);

        // left portion
        if (len1 > 0)
        {
            var leftPart = new Run(fullText.Substring(0, len1));
            if (!String.IsNullOrEmpty(oldCategory))
            {
                leftPart.SetValue(TextCategoryHelper.TextCategoryProperty, oldCategory);
            }
            // Each piece is inserted before the original, so left, middle and right end up in
            // order ahead of it before it is removed.
            parentPara.Inlines.InsertBefore(originalRun, leftPart);

            nonSelectedPortions.Add(leftPart);
        }

        // middle portion
        if (len2 > 0)
        {
            int middleStart = len1;

            var midPart = new Run(fullText.Substring(middleStart, len2));
            midPart.SetValue(TextCategoryHelper.TextCategoryProperty, category);
            parentPara.Inlines.InsertBefore(originalRun, midPart);

            newlySelectedRuns.Add(midPart);
        }

        // right portion
        if (len3 > 0)
        {
            int rightStart = len1 + len2;

            var rightPart = new Run(fullText.Substring(rightStart, len3));
            if (!String.IsNullOrEmpty(oldCategory))
            {
                rightPart.SetValue(TextCategoryHelper.TextCategoryProperty, oldCategory);
            }
            parentPara.Inlines.InsertBefore(originalRun, rightPart);

            nonSelectedPortions.Add(rightPart);
        }

        // remove original run
        parentPara.Inlines.Remove(originalRun);

        return newlySelectedRuns;
    }

    public static string GetTextCategory(TextRange range)
    {
        if (range == null)
            throw new ArgumentNullException(nameof(range));

        //  If caret only, get it from the run
        if (range.IsEmpty)
        {
            if (range.Start.Parent is Run r)
            {
                // A run with no local value reports the inherited or default category here.
                string val = (string)r.GetValue(TextCategoryHelper.TextCategoryProperty);
                if(!string.IsNullOrEmpty(val))
                    return val;
            }
            return null;
        }

        // Collect categories of all runs in the range
        var categorySet = new HashSet<string>();

        foreach (var run in GetRunsOverlappingRange(range))
        {
            string categoryVal = (string)run.GetValue(TextCategoryHelper.TextCategoryProperty);
            if(!string.IsNullOrEmpty(categoryVal))
                categorySet.Add(categoryVal);
        }

        // If exactly one unique category, return it; otherwise, null
        return (categorySet.Count == 1) ? categorySet.First() : null;
    }

    /// <summary>
    /// Helper: enumerates each Run that overlaps with the given TextRange.
    /// </summary>
    private static IEnumerable<Run> GetRunsOverlappingRange(TextRange range)
    {
        TextPointer current = range.Start;
        while (current != null && current.CompareTo(range.End) < 0)
        {
            // Only positions facing text yield a run, so empty runs and structural positions are
            // skipped.
            if (current.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
            {
                if (current.Parent is Run r)
                {
                    yield return r;
                }
            }
            // Never true here, since the loop condition already requires the position to be before
            // the end.
            if(current.CompareTo(range.End) == 0)
                break;

            current = current.GetNextContextPosition(LogicalDirection.Forward);
        }
    }
}
