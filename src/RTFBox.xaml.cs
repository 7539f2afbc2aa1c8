namespace RTFEditorEx
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;

	#endregion

	/// <summary>
	/// Rich text editor: a toolbar of edit and format commands, font pickers, picture insertion,
	/// keyword highlighting and a line and column status bar around one RichTextBox.
	/// </summary>
	public partial class RTFBox : UserControl
	{
		/// <summary>
		/// The host's test for a keyword; null means no word is highlighted.
		/// </summary>
		public Func<string, bool>? IsKeyword { get; set; }

		private readonly KeywordAdorner _keywordAdorner;
		/// <summary>
		/// The Debouncer is shared by the whole program, so each box debounces under a key of its own.
		/// </summary>
		private readonly string _debounceKey = Guid.NewGuid().ToString();

		public RTFBox()
		{
			InitializeComponent();
			_keywordAdorner = new KeywordAdorner(RichTextControl);
			KeywordDecorator.AdornerLayer.Add(_keywordAdorner);
		}

		/// <summary>
		/// Draws a highlight over every word of the document that IsKeyword accepts, clipped to the
		/// visible text; with IsKeyword null the highlights are cleared.
		/// </summary>
		public void AdornKeywordsAsNeeded()
		{
			var highlights = new List<KeywordHighlight>();
			if (IsKeyword != null)
			{
				for (TextPointer? position = RichTextControl.Document.ContentStart; position != null; position = position.GetNextContextPosition(LogicalDirection.Forward))
				{
					if (position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text || position.Parent is not Run run)
						continue;

					foreach (Match word in Regex.Matches(position.GetTextInRun(LogicalDirection.Forward), @"\w+"))
					{
						if (!IsKeyword(word.Value))
							continue;

						Rect start = position.GetPositionAtOffset(word.Index).GetCharacterRect(LogicalDirection.Forward);
						Rect end = position.GetPositionAtOffset(word.Index + word.Length).GetCharacterRect(LogicalDirection.Backward);
						highlights.Add(new KeywordHighlight(Rect.Union(start, end), word.Value, run.FontFamily, run.FontSize, run.FontStyle, run.FontWeight, run.FontStretch));
					}
				}

				_keywordAdorner.SetClipping(new Rect(RichTextControl.BorderThickness.Left, RichTextControl.BorderThickness.Top, RichTextControl.ViewportWidth, RichTextControl.ViewportHeight), true);
			}

			_keywordAdorner.UpdateHighlights(highlights);
		}

		private void RTFBox_Loaded(object sender, RoutedEventArgs e)
		{
			AdornKeywordsAsNeeded();
		}

		/// <summary>
		/// Text changes and scrolling come in bursts, so the highlights are redrawn once they settle.
		/// </summary>
		private void RichTextControl_Changed(object sender, RoutedEventArgs e)
		{
			Debouncer.Instance.Register(_debounceKey, 100, AdornKeywordsAsNeeded);
		}

		private void RichTextControl_SelectionChanged(object sender, RoutedEventArgs e)
		{
			TextPointer caret = RichTextControl.CaretPosition;
			caret.GetLineStartPosition(-int.MaxValue, out int linesMoved);
			LineNumber.Text = (1 - linesMoved).ToString();
			ColumnNumber.Text = (1 + new TextRange(caret.GetLineStartPosition(0) ?? caret, caret).Text.Length).ToString();
		}

		/// <summary>
		/// Each picker's Tag holds the text property that its chosen entry sets on the selection.
		/// </summary>
		private void FontPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var picker = (ComboBox)sender;
			if (picker.SelectedItem != null)
			{
				RichTextControl.Selection.ApplyPropertyValue((DependencyProperty)picker.Tag, picker.SelectedItem);
				RichTextControl.Focus();
			}
		}

		/// <summary>
		/// The picture gets its resize and move handles once it is loaded, since only then does it
		/// have an adorner layer.
		/// </summary>
		private void InsertImage_Click(object sender, RoutedEventArgs e)
		{
			if (new DlgInsertImageVM().DlgInsertImage(RichTextControl)?.Child is Grid { Children: [Image image] })
			{
				void AddHandles(object s, RoutedEventArgs a)
				{
					image.Loaded -= AddHandles;
					AdornerLayer layer = AdornerLayer.GetAdornerLayer(image);
					layer.Add(new ResizeAdorner(image, this));
					layer.Add(new MoveAdorner(image));
				}

				image.Loaded += AddHandles;
			}
		}
	}
}
