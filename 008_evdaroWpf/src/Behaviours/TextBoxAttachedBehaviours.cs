/*
 * Adds two independent attached bool behaviours for TextBox. One pushes the Text binding to its
 * source when Enter is pressed and then selects all text; the other selects all text whenever the
 * box gets focus. Each property's change callback adds its handler on true and removes it on
 * false, and targets that are not a TextBox are ignored.
 */
namespace evdaro.Wpf.Behaviours;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public static class TextBoxAttachedBehaviours
{

    /// <summary>
    /// Enter 键时更新Text属性到绑定对象上
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool GetUpdateTextBindingOnEnter(DependencyObject obj)
    {
        return (bool)obj.GetValue(UpdateTextBindingOnEnterProperty);
    }
    public static void SetUpdateTextBindingOnEnter(DependencyObject obj, bool value)
    {
        obj.SetValue(UpdateTextBindingOnEnterProperty, value);
    }

    //绑定Text属性到此附加属性上
    public static readonly System.Windows.DependencyProperty UpdateTextBindingOnEnterProperty =
        System.Windows.DependencyProperty.RegisterAttached("UpdateTextBindingOnEnter",
        typeof(bool),
        typeof(TextBoxAttachedBehaviours),
        new System.Windows.UIPropertyMetadata(false, (d, e) =>
        {
            if (d is not TextBox textBox) return;
            // The callback runs only when the value actually changes, so setting true twice does
            // not add a second handler.
            if ((bool)e.NewValue)
            {
                // This subscribes to the bubbling KeyDown event, so the handler is skipped if
                // Enter has already been marked handled before the event reaches it.
                textBox.KeyDown += textBoxKeyDown;
            }
            else
            {
                textBox.KeyDown -= textBoxKeyDown;
            }
        }));
    private static void textBoxKeyDown(object sender, KeyEventArgs args)
    {
        if (sender is not TextBox textBox) return;

        if (args.Key != Key.Enter)
        {
            return;
        }

        var expression = textBox.GetBindingExpression(TextBox.TextProperty);
        // A TextBox whose Text is not bound has no expression and is left untouched, with no text
        // selected.
        if (expression == null) return;
        expression.UpdateSource();
        textBox.SelectAll();
    }

    /// <summary>
    /// 获取是否获得焦点时选择控件中所有文本
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool GetSelectAllWhenFocused(DependencyObject obj)
    {
        return (bool)obj.GetValue(SelectAllWhenFocusedProperty);
    }
    public static void SetSelectAllWhenFocused(DependencyObject obj, bool value)
    {
        obj.SetValue(SelectAllWhenFocusedProperty, value);
    }

    //设置附加属性--当TextBox获得焦点时是否选择里面所有文本
    public static readonly DependencyProperty SelectAllWhenFocusedProperty =
        DependencyProperty.RegisterAttached("SelectAllWhenFocused",
            typeof(bool),
            typeof(TextBoxAttachedBehaviours),
            new UIPropertyMetadata(false, (d, e) =>
            {
                if(d is not TextBox textBox) return;
                // Same pattern as above: true attaches the focus handler, false detaches it, and
                // only real value changes reach this callback.
                if ((bool)e.NewValue)
                {
                    textBox!.GotFocus += onGotFocus;
                }
                else
                {
                    textBox!.GotFocus -= onGotFocus;
                }
            }));
    private static void onGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox tb) return;
        tb.SelectAll();
        // Marking GotFocus handled stops the routed event from bubbling on to parent handlers
        // after the selection is made.
        e.Handled = true;
    }
}
