/*
 * Orders TextPointers for sorting, placing null before any pointer and otherwise deferring to
 * TextPointer.CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;

namespace RTFEditorEx;

public class TextPointerComparer : IComparer<TextPointer>
{
    public int Compare(TextPointer x, TextPointer y)
    {
        if (x == null && y == null) return 0;
        if (x == null) return -1; 
        if (y == null) return 1;

        return x.CompareTo(y);
    }
}
