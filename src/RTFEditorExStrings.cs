/*
 * Supplies the editor's localized UI strings, looked up by resource key. The ResourceManager is
 * built on first use and cached in a static field. Every property passes its own key to
 * GetResourceString, which queries that manager under Culture. No property passes a default, so a
 * key missing from the resources yields null rather than an exception. Each read does a fresh
 * lookup, so changing Culture affects later reads.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace RTFEditorEx;

internal static class RTFEditorExStrings
{
    /// <summary>
    /// Null until ResourceManager is first read; holds the cached manager afterwards.
    /// </summary>
    private static ResourceManager? s_resourceManager;

    /// <summary>
    /// Looks up resources named after this type's full name in this type's assembly; the ??
    /// assignment builds a manager only while the cache is still null.
    /// </summary>
    public static ResourceManager ResourceManager => s_resourceManager ?? (s_resourceManager = new ResourceManager(typeof(RTFEditorExStrings)));
    /// <summary>
    /// Left null unless set, in which case GetString uses the current thread's UI culture for each
    /// lookup.
    /// </summary>
    public static CultureInfo Culture { get; set; }

    /// <summary>
    /// The attribute lets callers that pass a non-null defaultValue treat the result as non-null;
    /// the fallback applies only when the lookup itself returns null.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [return: NotNullIfNotNull("defaultValue")]
    internal static string? GetResourceString(string resourceKey, string? defaultValue = null)
        => ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;

    /// <summary>
    /// The key string matches the property name exactly; renaming a key in the resources without
    /// updating this string makes the property return null.
    /// </summary>
    public static string? CUT => GetResourceString("CUT");
    public static string? COPY => GetResourceString("COPY");
    public static string? PASTE => GetResourceString("PASTE");
    public static string? UNDO => GetResourceString("UNDO");
    public static string? REDO => GetResourceString("REDO");
    public static string? BOLD => GetResourceString("BOLD");
    public static string? ITALIC => GetResourceString("ITALIC");
    public static string? UNDERLINE => GetResourceString("UNDERLINE");
    public static string? BULLETS => GetResourceString("BULLETS");
    public static string? NUMBEREDLIST => GetResourceString("NUMBEREDLIST");
    public static string? INCREASEFONTSIZE => GetResourceString("INCREASEFONTSIZE");
    public static string? DECREASEFONTSIZE => GetResourceString("DECREASEFONTSIZE");
    public static string? ALIGNLEFT => GetResourceString("ALIGNLEFT");
    public static string? ALIGNCENTER => GetResourceString("ALIGNCENTER");
    public static string? ALIGNRIGHT => GetResourceString("ALIGNRIGHT");
    public static string? ALIGNJUSTIFY => GetResourceString("ALIGNJUSTIFY");
    public static string? INCREASEINDENTATION => GetResourceString("INCREASEINDENTATION");
    public static string? DECREASEINDENTATION => GetResourceString("DECREASEINDENTATION");
    /// <summary>
    /// Tooltip texts use keys separate from the button labels above, so a label and its tooltip can
    /// differ.
    /// </summary>
    public static string? ALIGN_CENTER_TOOLTIP => GetResourceString("ALIGN_CENTER_TOOLTIP");
    public static string? ALIGN_JUSTIFY_TOOLTIP => GetResourceString("ALIGN_JUSTIFY_TOOLTIP");
    public static string? ALIGN_LEFT_TOOLTIP => GetResourceString("ALIGN_LEFT_TOOLTIP");
    public static string? ALIGN_RIGHT_TOOLTIP => GetResourceString("ALIGN_RIGHT_TOOLTIP");
    public static string? BOLD_TOOLTIP => GetResourceString("BOLD_TOOLTIP");
    public static string? BULLETS_TOOLTIP => GetResourceString("BULLETS_TOOLTIP");
    public static string? COLUMN_NUMBER => GetResourceString("COLUMN_NUMBER");
    public static string? COPY_TOOLTIP => GetResourceString("COPY_TOOLTIP");
    public static string? CUT_TOOLTIP => GetResourceString("CUT_TOOLTIP");
    public static string? DECREASE_FONT_SIZE_TOOLTIP => GetResourceString("DECREASE_FONT_SIZE_TOOLTIP");
    public static string? DECREASE_INDENT_TOOLTIP => GetResourceString("DECREASE_INDENT_TOOLTIP");
    public static string? ERROR => GetResourceString("ERROR");
    public static string? FILE_DIALOG_FILTER => GetResourceString("FILE_DIALOG_FILTER");
    public static string? INCREASE_FONT_TOOLTIP => GetResourceString("INCREASE_FONT_TOOLTIP");
    public static string? INCREASE_INDENT_TOOLTIP => GetResourceString("INCREASE_INDENT_TOOLTIP");
    public static string? ITALIC_TOOLTIP => GetResourceString("ITALIC_TOOLTIP");
    public static string? LINE_NUMBER => GetResourceString("LINE_NUMBER");
    public static string? NUMBERED_LIST_TOOLTIP => GetResourceString("NUMBERED_LIST_TOOLTIP");
    public static string? PASTE_TOOLTIP => GetResourceString("PASTE_TOOLTIP");
    public static string? PRINTING_AS_PAGINATOR => GetResourceString("PRINTING_AS_PAGINATOR");
    public static string? REDO_TOOLTIP => GetResourceString("REDO_TOOLTIP");
    public static string? UNDERLINE_TOOLTIP => GetResourceString("UNDERLINE_TOOLTIP");
    public static string? UNDO_TOOLTIP => GetResourceString("UNDO_TOOLTIP");
}
