/*
 * Draws an unfilled rectangle outline, in a chosen colour and thickness, over a WPF element as an
 * adorner. The rectangle starts at the element's desired size and is resized at render time
 * whenever the element's render size differs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dusk.WPF.Views {
	/// <summary>
	/// Adorner that renders a border around the selected element
	/// </summary>
	class BorderAdorner : Adorner {
		private Color penColour;
		private Rect adornerRect;
		private Pen renderPen;
		public BorderAdorner(UIElement adornedElement, Color penColour, double penThickness = 1.5) : base(adornedElement) {
			this.penColour = penColour;

			this.adornerRect = new Rect(adornedElement.DesiredSize);

			this.renderPen = new Pen(new SolidColorBrush(penColour), penThickness);
		}
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			// This keeps the outline matching the element once layout has given it a size.
			if(this.AdornedElement.RenderSize != this.adornerRect.Size) {
				this.adornerRect = new Rect(this.AdornedElement.RenderSize);
			}
			
			drawingContext.DrawRectangle(null, this.renderPen, this.adornerRect);

		}
	}
}
