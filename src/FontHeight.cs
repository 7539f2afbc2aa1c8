/*
 * Fills a bindable list with 17 fixed font sizes, from 8 to 72, stored as strings.
 */
namespace RTFEditorEx
{
	using System.Collections.ObjectModel;

	public class FontHeight : ObservableCollection<string>
	{
		public FontHeight()
		{
			Add( "8" );
			Add( "9" );
			Add( "10" );
			Add( "11" );
			Add( "12" );
			Add( "14" );
			Add( "16" );
			Add( "18" );
			Add( "20" );
			Add( "22" );
			Add( "24" );
			Add( "26" );
			Add( "28" );
			Add( "36" );
			Add( "40" );
			Add( "48" );
			Add( "72" );
		}
	}
}
