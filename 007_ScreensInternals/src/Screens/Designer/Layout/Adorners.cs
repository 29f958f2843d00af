/*
 * Shows and removes designer outline adorners on UI elements. ShowAdorner creates an adorner of
 * the given type by reflection, passing the element to its constructor, and adds it to the
 * element's adorner layer. RemoveAdorner finds one matching adorner in that layer and removes it.
 * Each adorner class draws a one-pixel outline over the adorned element's full rendered size:
 * dotted silver for hover, dashed white for selection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Screens.Designer.Layout
{
    public static class Adorners
    {
        internal static void ShowAdorner(UIElement element, Type type)
        {
            AdornerLayer.GetAdornerLayer(element).Add((Adorner)Activator.CreateInstance(type, element));
        }

        internal static void RemoveAdorner(UIElement element, Type type)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer != null)
            {
                // A null type falls back to matching HoveredElementAdorner. Only the first match
                // is removed, so an adorner shown twice needs two calls.
                Adorner adorner = adornerLayer.GetAdorners(element)?.FirstOrDefault(a => type != null ? type.IsInstanceOfType(a) : a is HoveredElementAdorner);
                if (adorner != null)
                {
                    adornerLayer.Remove(adorner);
                }
            }
        }
    }

    public class HoveredElementAdorner : Adorner
    {
        public HoveredElementAdorner(UIElement element) : base(element)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, new Pen(new SolidColorBrush(System.Windows.Media.Colors.Silver), 1) { DashStyle = DashStyles.Dot }, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }
    }

    public class SelectedElementAdorner : Adorner
    {
        public SelectedElementAdorner(UIElement element) : base(element)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, new Pen(new SolidColorBrush(System.Windows.Media.Colors.White), 1) { DashStyle = DashStyles.Dash }, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }
    }
}
