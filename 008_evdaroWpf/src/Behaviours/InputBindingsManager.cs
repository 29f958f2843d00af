/*
 * Lets XAML name a dependency property on an element so that pressing Enter pushes that property's
 * current value back to its binding source. Setting the attached property to a non-null value
 * subscribes a PreviewKeyDown handler. On Enter, the handler reads the attached value from the
 * event's source element, updates that binding and, for a TextBox, selects all its text. Setting
 * the attached property back to null removes the handler.
 */
namespace evdaro.Wpf.Behaviours
{
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Controls;

    public static class InputBindingsManager
    {
        static InputBindingsManager()
        {
            // The property is registered in the static constructor, so the field is assigned
            // before any Get or Set call; the default null means no handler is attached.
            UpdatePropertySourceWhenEnterPressedProperty =
                DependencyProperty.RegisterAttached("UpdatePropertySourceWhenEnterPressed",
                    typeof(DependencyProperty), typeof(InputBindingsManager),
                     new PropertyMetadata(null, new PropertyChangedCallback(HandleUpdatePropertySourceWhenEnterPressedPropertyChanged)));
        }

        public static readonly DependencyProperty UpdatePropertySourceWhenEnterPressedProperty;
        public static void SetUpdatePropertySourceWhenEnterPressed(DependencyObject dp, DependencyProperty value)
        {
            dp.SetValue(UpdatePropertySourceWhenEnterPressedProperty, value);
        }
        public static DependencyProperty GetUpdatePropertySourceWhenEnterPressed(DependencyObject dp)
        {
            return (DependencyProperty)dp.GetValue(UpdatePropertySourceWhenEnterPressedProperty);
        }
        private static void HandleUpdatePropertySourceWhenEnterPressedPropertyChanged(object targetObject, DependencyPropertyChangedEventArgs args)
        {
            if (targetObject is not UIElement element) return;

            // The handler is removed before it is added, so a change from one property to another
            // leaves exactly one handler, and a change to null only removes it.
            if (args.OldValue != null)
            {
                element.PreviewKeyDown -= HandlePreviewKeyDown;
            }
            if (args.NewValue != null)
            {
                element.PreviewKeyDown += new KeyEventHandler(HandlePreviewKeyDown);
            }
        }

        private static void HandlePreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // This passes e.Source rather than sender, so the attached value is read from the
                // element the key event came from; if that element has no value set, nothing is
                // updated.
                DoUpdateSource(e.Source);
            }
        }
        static void DoUpdateSource(object? source)
        {
            DependencyProperty? property =
                    GetUpdatePropertySourceWhenEnterPressed(source as DependencyObject);
            if (property == null)
            {
                return;
            }

            if (source is not UIElement element) return;

            BindingExpression binding = BindingOperations.GetBindingExpression(element, property);
            // The expression is null when the named property has no binding on this element, and
            // then nothing is pushed.
            binding?.UpdateSource();

            // After the push, a TextBox has all its text selected, so the next keystroke replaces
            // it.
            if(element is TextBox textBox)
            {
                textBox.SelectAll();
            }
        }
    }
}
