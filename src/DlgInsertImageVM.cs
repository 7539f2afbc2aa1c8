/*
 * Lets the user pick an image file and inserts it into a RichTextBox at the caret, at a fixed 200
 * by 200 size. It returns the new inline container, or null when nothing was inserted.
 */
namespace RTFEditorEx
{
	#region Usings

	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	#endregion

	public class DlgInsertImageVM
	{
		#region Constructor

		/// <summary>
		///     DlgInsertImageVM Constructor
		/// </summary>
		public DlgInsertImageVM ()
		{
		}

		#endregion

		#region Functions

		/// <summary>
		///     Opens image file dialog and inserts the image into the current RichTextBox
		/// </summary>
		/// <param name="ActiveTBox">Handler from RichTextBox</param>
		public InlineUIContainer? DlgInsertImage ( object ActiveTBox )
		{
			// A null box, a cancelled dialog or an ArgumentException all end in the null return.
			// The argument must be a RichTextBox for the cast below to succeed.
			if ( ActiveTBox != null )
			{
				try
				{
					//Dialog for file search
					Microsoft.Win32.FileDialog OpenDlg = new Microsoft.Win32.OpenFileDialog();
					OpenDlg.Filter = RTFEditorExStrings.FILE_DIALOG_FILTER;
					if ( OpenDlg.ShowDialog() == true )
					{
						//Creating image and resize it
						BitmapImage bmpImg = new BitmapImage( new Uri( OpenDlg.FileName ) );
						var TBox = ( RichTextBox )ActiveTBox;
						var p = TBox.CaretPosition.Paragraph;
						var lastInline = p?.Inlines.LastInline as Run;
						// A trailing whitespace-only Run in the caret's paragraph is removed
						// before the image is inserted.
						if ( lastInline != null && string.IsNullOrWhiteSpace( lastInline.Text ) )
							p.Inlines.Remove( lastInline );

						var resizeImg = new System.Windows.Controls.Image { Source = bmpImg, Width = 200, Height = 200, Stretch = Stretch.Fill };

						//Add image to RichTextBox
						TextPointer insertionPos = TBox.CaretPosition.GetInsertionPosition( LogicalDirection.Forward ) ?? TBox.CaretPosition;

						Grid resizeGrid = new Grid();
						resizeGrid.Children.Add( resizeImg );

						// Passing the position to the constructor inserts the container into the
						// document there. Moving the caret to its end makes further typing land
						// after the image.
						var resizableBlock = new InlineUIContainer( resizeGrid, insertionPos );

						TBox.CaretPosition = resizableBlock.ElementEnd;

						return resizableBlock;
					}
				}
				catch ( ArgumentException ex )
				{
					MessageBox.Show( ex.ToString(), RTFEditorExStrings.ERROR, MessageBoxButton.OK, MessageBoxImage.Error );
				}
			}

			return null;
		}

		#endregion
	}
}
