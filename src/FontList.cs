/*
 * Fills a bindable list with the names of the installed system font families, sorted
 * alphabetically.
 */
namespace RTFEditorEx
{
	#region Usings

	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows.Media;

	#endregion

	public class FontList : ObservableCollection<string>
	{
		public FontList()
		{
			foreach ( string fontname in Fonts.SystemFontFamilies.Select( f => f.ToString() ).OrderBy( f => f ) )
				Add( fontname );
		}
	}
}
