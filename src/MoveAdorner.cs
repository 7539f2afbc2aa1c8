namespace RTFEditorEx
{
	#region Usings

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;

	#endregion

	/// <summary>
	/// One grey 20 by 20 handle centred on the element; dragging it shifts the element inside its
	/// direct visual parent.
	/// </summary>
	public class MoveAdorner : Adorner
	{
		private readonly VisualCollection visualChildren;

		private readonly Thumb moveThumb;

		public MoveAdorner(UIElement adornedElement) : base(adornedElement)
		{
			visualChildren = new VisualCollection(this);

			// Создаем ручку для перетаскивания
			moveThumb = new Thumb
			{
				Cursor = Cursors.SizeAll, // Курсор перемещения
				Width = 20,
				Height = 20,
				Background = Brushes.Gray,
				Opacity = 0.5
			};

			// Подписка на события перетаскивания
			moveThumb.DragDelta += MoveThumb_DragDelta; 

			// Добавляем ручку в коллекцию
			visualChildren.Add(moveThumb);
		}

		private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Получаем элемент, к которому прикреплен адорнер
			if (AdornedElement is FrameworkElement element)
			{
				var parent = VisualTreeHelper.GetParent(element) as FrameworkElement;

				// The parent type decides how the offset is stored: Canvas attached properties for
				// a Canvas, Margin for any other Panel; other parents leave the element where it
				// is.
				if (parent is Canvas)
				{
					// Перемещение в Canvas: обновляем Canvas.Left и Canvas.Top
					double newLeft = Canvas.GetLeft(element) + e.HorizontalChange;
					double newTop = Canvas.GetTop(element) + e.VerticalChange;
					// An unset offset reads as NaN and counts as 0.
					if (double.IsNaN(newLeft)) newLeft = e.HorizontalChange;
					if (double.IsNaN(newTop)) newTop = e.VerticalChange;

					Canvas.SetLeft(element, newLeft);
					Canvas.SetTop(element, newTop);
				}
				else if (parent is Panel)
				{
					// Перемещение в Panel (например, Grid): обновляем Margin
					double newMarginLeft = element.Margin.Left + e.HorizontalChange;
					double newMarginTop = element.Margin.Top + e.VerticalChange;

					// Right and bottom margins are reset to zero on every step.
					element.Margin = new Thickness(newMarginLeft, newMarginTop, 0, 0);
				}
			}
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			var adornedSize = AdornedElement.RenderSize;

			// Рассчитываем позицию ручки перемещения в центре
			double centerX = (adornedSize.Width - moveThumb.Width) / 2;
			double centerY = (adornedSize.Height - moveThumb.Height) / 2;
			moveThumb.Arrange(new Rect(new Point(centerX, centerY), moveThumb.DesiredSize));

			return finalSize;
		}

		/// <summary>
		/// The handle is only rendered and hit-tested because these two members expose the visual
		/// collection.
		/// </summary>
		protected override int VisualChildrenCount => visualChildren.Count;

		protected override Visual GetVisualChild(int index)
		{
			return visualChildren[index];
		}
	}
}
