namespace RTFEditorEx
{
	#region Usings

	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Shapes;

	#endregion

	/// <summary>
	/// Grey frame with four corner handles. Each drag changes height from vertical movement only
	/// and derives width from the stored aspect ratio, so horizontal movement is ignored.
	/// </summary>
	public class ResizeAdorner : Adorner
	{
		private readonly VisualCollection visualChildren;
		// Добавляем ручки изменения размеров
		private readonly Thumb topLeft, topRight, bottomLeft, bottomRight;
		private readonly Rectangle rect;
		/// <summary>
		/// Set only when the element has a positive Height at construction; otherwise it stays 0
		/// and every derived width is 0.
		/// </summary>
		private double aspectRatio; // Сохраняем коэффициент соотношения сторон
		private RTFBox _rtfBox;
		private double initialWidth, initialHeight, initialLeft, initialTop; // Исходные значения
		/// <summary>
		/// Saved keyword predicate of the box during a drag; null means no drag is in progress.
		/// </summary>
		private Func<string, bool>? _originalKeyword = null;

		public ResizeAdorner(UIElement adornedElement, RTFBox rtfBox) : base(adornedElement)
		{
			_rtfBox = rtfBox;
			visualChildren = new VisualCollection(this);

			// Добавляем рамку выделения
			rect = new Rectangle
			{
				Stroke = Brushes.Gray,
				StrokeThickness = 2
			};
			// Added before the handles so the handles draw above the frame.
			visualChildren.Add(rect); // Добавляем рамку в VisualCollection
									  // Создаем ручки изменения размера
			topLeft = BuildAdornerCorner(Cursors.SizeNWSE);
			topRight = BuildAdornerCorner(Cursors.SizeNESW);
			bottomLeft = BuildAdornerCorner(Cursors.SizeNESW);
			bottomRight = BuildAdornerCorner(Cursors.SizeNWSE);

			// Добавляем ручки в адорнер
			visualChildren.Add(topLeft);
			visualChildren.Add(topRight);
			visualChildren.Add(bottomLeft);
			visualChildren.Add(bottomRight);

			// Привязываем события для каждой ручки
			topLeft.DragStarted += OnDragStartedTopLeft;
			bottomLeft.DragStarted += OnDragStartedBottomLeft;
			topRight.DragStarted += OnDragStartedTopRight;
			bottomRight.DragStarted += OnDragStartedBottomRight;

			topLeft.DragDelta += HandleTopLeft;
			bottomLeft.DragDelta += HandleBottomLeft;
			topRight.DragDelta += HandleTopRight;
			bottomRight.DragDelta += HandleBottomRight;

			topLeft.DragCompleted += OnDragCompleted;
			bottomLeft.DragCompleted += OnDragCompleted;
			topRight.DragCompleted += OnDragCompleted;
			bottomRight.DragCompleted += OnDragCompleted;
			// Рассчитываем коэффициент соотношения сторон
			if (adornedElement is FrameworkElement element && element.Height > 0)
			{
				aspectRatio = element.Width / element.Height;
			}
		}

		private Thumb BuildAdornerCorner(Cursor cursor)
		{
			return new Thumb
			{
				Cursor = cursor, // Курсор изменения размера
				Width = 10,
				Height = 10,
				Background = Brushes.White,
				BorderBrush = Brushes.Black,
				BorderThickness = new Thickness(1)
			};
		}
		/// <summary>
		/// Only the first call saves and clears the predicate, so a second start before completion
		/// cannot overwrite the saved value with null. Highlights are redrawn without it for the
		/// length of the drag.
		/// </summary>
		private void BeginDragKeyword() {
			if (_originalKeyword == null)
			{
				_originalKeyword = _rtfBox.IsKeyword;
				_rtfBox.IsKeyword = null;
				_rtfBox.AdornKeywordsAsNeeded();
			}
		}
		/// <summary>
		/// All four start handlers record the same values. Unset Canvas offsets read as NaN and are
		/// treated as 0 so the arithmetic stays finite.
		/// </summary>
		private void OnDragStartedTopLeft(object sender, DragStartedEventArgs e)
		{
			BeginDragKeyword();
			if (AdornedElement is FrameworkElement element)
			{
				// Запоминаем исходные значения размеров и позиции
				initialWidth = element.Width;
				initialHeight = element.Height;
				initialLeft = Canvas.GetLeft(element);
				initialTop = Canvas.GetTop(element);
				if (double.IsNaN(initialLeft)) initialLeft = 0;
				if (double.IsNaN(initialTop)) initialTop = 0;
			}
		}

		private void OnDragStartedBottomLeft(object sender, DragStartedEventArgs e)
		{
			BeginDragKeyword();
			if (AdornedElement is FrameworkElement element)
			{
				// Запоминаем исходные значения размеров и позиции
				initialWidth = element.Width;
				initialHeight = element.Height;
				initialLeft = Canvas.GetLeft(element);
				initialTop = Canvas.GetTop(element);
				if (double.IsNaN(initialLeft)) initialLeft = 0;
				if (double.IsNaN(initialTop)) initialTop = 0;
			}
		}

		private void OnDragStartedTopRight(object sender, DragStartedEventArgs e)
		{
			BeginDragKeyword();
			if (AdornedElement is FrameworkElement element)
			{
				// Запоминаем исходные значения размеров и позиции
				initialWidth = element.Width;
				initialHeight = element.Height;
				initialLeft = Canvas.GetLeft(element);
				initialTop = Canvas.GetTop(element);
				if (double.IsNaN(initialLeft)) initialLeft = 0;
				if (double.IsNaN(initialTop)) initialTop = 0;
			}
		}

		private void OnDragStartedBottomRight(object sender, DragStartedEventArgs e)
		{
			BeginDragKeyword();
			if (AdornedElement is FrameworkElement element)
			{
				// Запоминаем исходные значения размеров и позиции
				initialWidth = element.Width;
				initialHeight = element.Height;
				initialLeft = Canvas.GetLeft(element);
				initialTop = Canvas.GetTop(element);
				if (double.IsNaN(initialLeft)) initialLeft = 0;
				if (double.IsNaN(initialTop)) initialTop = 0;
			}
		}

		/// <summary>
		/// Restores the saved predicate and redraws highlights; clearing the saved value lets the
		/// next drag save again.
		/// </summary>
		private void OnDragCompleted( object sender, DragCompletedEventArgs e )
		{
			_rtfBox.IsKeyword = _originalKeyword;
			_originalKeyword = null;
			_rtfBox.AdornKeywordsAsNeeded();
		}
		/// <summary>
		/// Top and right edges: example with top 10, height 100, width 100, ratio 1, dragged up 30:
		/// top becomes -20, height 130, width 130, left moves 30 so the right edge stays.
		/// </summary>
		private void HandleTopLeft(object sender, DragDeltaEventArgs e)
		{
			if (AdornedElement is FrameworkElement element)
			{
				// Рассчитываем новое значение высоты
				double newTop = initialTop + e.VerticalChange; // Новый верхний край
				double newHeight = initialTop + initialHeight - newTop; // Новая высота
				// Height never drops below 20, and width follows through the ratio; the top follows
				// the clamped height, so the bottom edge stays.
				newHeight = Math.Max(20, newHeight);           // Ограничиваем минимальной высотой
				newTop = initialTop + initialHeight - newHeight;
				double newWidth = newHeight * aspectRatio;    // Ширину пересчитываем по соотношению сторон
															  // Рассчитываем новую позицию левой стороны, чтобы правая сторона осталась фиксированной
				double newLeft = initialLeft + initialWidth - newWidth;
				// Применяем новые значения
				element.Width = newWidth;
				element.Height = newHeight;
				Canvas.SetLeft(element, newLeft);  // Перемещаем левый край
				Canvas.SetTop(element, newTop);    // Перемещаем верхний край
			}
		}

		/// <summary>
		/// Bottom and left edges stay fixed: example with height 100 dragged up 20: height 120 and
		/// the top moves up 20.
		/// </summary>
		private void HandleTopRight(object sender, DragDeltaEventArgs e)
		{
			if (AdornedElement is FrameworkElement element)
			{
				// Рассчитываем новое значение высоты
				double newHeight = initialHeight - e.VerticalChange;  // Новое значение высоты
				newHeight = Math.Max(20, newHeight);                 // Ограничиваем минимальное значение высоты
				double newWidth = newHeight * aspectRatio;           // Ширина по соотношению сторон
																	 // Новый верхний край (фиксируем нижний)
				double newTop = initialTop + initialHeight - newHeight;
				// Обновляем размеры и позицию
				element.Width = newWidth;
				element.Height = newHeight;
				Canvas.SetLeft(element, initialLeft);  // Левый край остается фиксированным
				Canvas.SetTop(element, newTop);        // Перемещаем верхний край
			}
		}

		/// <summary>
		/// The top edge stays; the left edge moves so the right edge stays where it was.
		/// </summary>
		private void HandleBottomLeft(object sender, DragDeltaEventArgs e)
		{
			if (AdornedElement is FrameworkElement element)
			{
				// Рассчитываем новый нижний край
				double bottom = initialTop + initialHeight + e.VerticalChange; // Новый нижний край
				double newTop = initialTop; // Верхний край остается фиксированным

				// Рассчитываем новую высоту и ширину
				double newHeight = bottom - newTop;
				newHeight = Math.Max(20, newHeight); // Ограничиваем минимальной высотой
				double newWidth = newHeight * aspectRatio; // Ширину пересчитываем по соотношению сторон

				// Правый край должен оставаться на месте
				double newLeft = initialLeft + initialWidth - newWidth;

				// Применяем новые значения
				element.Width = newWidth;
				element.Height = newHeight;
				Canvas.SetLeft(element, newLeft); // Перемещаем левый край
				Canvas.SetTop(element, newTop);  // Верхний край остается на месте
			}
		}

		/// <summary>
		/// Top and left stay at their starting values; only size changes.
		/// </summary>
		private void HandleBottomRight(object sender, DragDeltaEventArgs e)
		{
			if (AdornedElement is FrameworkElement element)
			{
				// Рассчитываем новое значение высоты
				double newHeight = initialHeight + e.VerticalChange; // Новое значение высоты
				newHeight = Math.Max(20, newHeight);               // Ограничиваем минимальное значение высоты
				double newWidth = newHeight * aspectRatio;         // Ширина по соотношению сторон
														   // Обновляем размеры
				element.Width = newWidth;
				element.Height = newHeight;
				// Координаты верхнего и левого краёв остаются неизменными
				Canvas.SetLeft(element, initialLeft);
				Canvas.SetTop(element, initialTop);
			}
		}
		/// <summary>
		/// The frame covers the rendered size and each handle is centred on a corner, half outside.
		/// Example: a 200 by 200 element with 10 by 10 handles puts bottom right at (195, 195).
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var adornedSize = AdornedElement.RenderSize;

			// Arrange rectangle
			rect.Arrange(new Rect(new Point(0, 0), adornedSize));

			// Arrange corner thumbs
			double cornerSize = topLeft.DesiredSize.Width;
			double halfCornerSize = cornerSize / 2;
			double cornerHeight = topLeft.DesiredSize.Height;
			double halfCornerHeight = cornerHeight / 2;
			topLeft.Arrange(new Rect(new Point(-halfCornerSize, -halfCornerHeight), new Size(cornerSize, cornerHeight)));
			topRight.Arrange(new Rect(new Point(adornedSize.Width - halfCornerSize, -halfCornerHeight), new Size(cornerSize, cornerHeight)));
			bottomLeft.Arrange(new Rect(new Point(-halfCornerSize, adornedSize.Height - halfCornerHeight), new Size(cornerSize, cornerHeight)));
			bottomRight.Arrange(new Rect(new Point(adornedSize.Width - halfCornerSize, adornedSize.Height - halfCornerHeight), new Size(cornerSize, cornerHeight)));

			return adornedSize;
		}


		/// <summary>
		/// Exposes the frame and the four handles so they are rendered and receive input.
		/// </summary>
		protected override int VisualChildrenCount => visualChildren.Count;

		protected override Visual GetVisualChild(int index)
		{
			return visualChildren[index];
		}
	}
}
