/*
 * Draws keyword text over an adorned element. The owner supplies KeywordHighlight entries, each
 * holding text, font and a target rectangle, and OnRender redraws them in SandyBrown at each
 * rectangle's top-left. Drawing can be limited to a clip rectangle set through SetClipping. Both
 * setters invalidate the visual so the next render uses the new data.
 */
namespace RTFEditorEx
{
	#region Usings

	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Documents;
	using System.Windows.Media;

	#endregion

	public class KeywordAdorner : Adorner
	{
		private Rect _clipRect;
		private bool _useClipping;

		public List<KeywordHighlight> HighlightKeywords { get; private set; } = new(); 
		public KeywordAdorner(UIElement adornedElement) : base(adornedElement)
		{
		}

		/// <summary>
		/// Returning null hides the overlay from hit testing, so mouse input reaches the adorned
		/// element.
		/// </summary>
		protected override HitTestResult? HitTestCore(PointHitTestParameters hitTestParameters) => null;

		public void UpdateHighlights(List<KeywordHighlight> newHighlights)
		{
			// The caller's list is stored as given, so later changes to it appear on the next
			// render.
			HighlightKeywords = newHighlights;
			InvalidateVisual();
		}

		public void SetClipping(Rect clipRect, bool useClipping)
		{
			_clipRect = clipRect;
			_useClipping = useClipping;
			InvalidateVisual();
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);

			if (_useClipping)
			{
				drawingContext.PushClip(new RectangleGeometry(_clipRect));
			}

			try
			{
				foreach (var highlight in HighlightKeywords)
				{
					if (_useClipping)
					{
						// Skip drawing if not within clip rect
						if (!highlight.Rectangle.IntersectsWith(_clipRect))
							continue;
					}
					var typeface = new Typeface(highlight.FontFamily, highlight.FontStyle, highlight.FontWeight, highlight.FontStretch);
					// Text is formatted at the highlight's own font size and the element's DPI
					// scale, so it is not stretched to fill the rectangle.
					var formattedText = new FormattedText(highlight.Text,
														  CultureInfo.CurrentCulture,
														  FlowDirection.LeftToRight,
														  typeface,
														  highlight.FontSize,
														  Brushes.SandyBrown,
														  VisualTreeHelper.GetDpi(this).PixelsPerDip);
					drawingContext.DrawText(formattedText, highlight.Rectangle.TopLeft);
				}
			}
			finally
			{
				// The pop sits in finally so the pushed clip stays balanced even if formatting
				// throws.
				if (_useClipping)
				{
					drawingContext.Pop();
				}
			}
		}
	}

	public class KeywordHighlight
	{
		public Rect Rectangle { get; }
		public string Text { get; }
		public FontFamily FontFamily { get; }
		public double FontSize { get; }
		public FontStyle FontStyle { get; }
		public FontWeight FontWeight { get; }
		public FontStretch FontStretch { get; }

		public KeywordHighlight(Rect rectangle, string text, FontFamily fontFamily, double fontSize, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
		{
			Rectangle = rectangle;
			Text = text;
			FontFamily = fontFamily;
			FontSize = fontSize;
			FontStyle = fontStyle;
			FontWeight = fontWeight;
			FontStretch = fontStretch;
		}
	}
}
