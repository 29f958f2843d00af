/*
 * Lets a PasswordBox's password take part in data binding through attached properties, because
 * PasswordBox.Password is not a dependency property. When Attach is true, typing raises
 * PasswordChanged, which copies the box's text into the Password attached property. Setting the
 * Password attached property from a binding writes the value into the box. The private IsUpdating
 * flag keeps the two directions from echoing into each other.
 */
using System.Windows;
using System.Windows.Controls;
namespace evdaro.Wpf.Extensions;

public static class PasswordHelper
{
    /// <summary>
    /// The default is an empty string. The change callback pushes every new value into the
    /// PasswordBox.
    /// </summary>
    public static readonly DependencyProperty PasswordProperty =
       DependencyProperty.RegisterAttached("Password",
          typeof(string),
          typeof(PasswordHelper),
          new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));


    /// <summary>
    /// Attach has to be true for user input to flow back into Password.
    /// </summary>
    public static readonly DependencyProperty AttachProperty =
        DependencyProperty.RegisterAttached("Attach", typeof(bool),
            typeof(PasswordHelper), new PropertyMetadata(false, Attach));

    /// <summary>
    /// IsUpdating is true only while PasswordChanged is writing Password.
    /// </summary>
    private static readonly DependencyProperty IsUpdatingProperty =
       DependencyProperty.RegisterAttached("IsUpdating", typeof(bool),
       typeof(PasswordHelper));

    public static void SetAttach(DependencyObject dp, bool value)
    {
        dp.SetValue(AttachProperty, value);
    }

    public static bool GetAttach(DependencyObject dp)
    {
        return (bool)dp.GetValue(AttachProperty);
    }

    public static string GetPassword(DependencyObject dp)
    {
        return (string)dp.GetValue(PasswordProperty);
    }

    public static void SetPassword(DependencyObject dp, string value)
    {
        dp.SetValue(PasswordProperty, value);
    }

    private static bool GetIsUpdating(DependencyObject dp)
    {
        return (bool)dp.GetValue(IsUpdatingProperty);
    }

    private static void SetIsUpdating(DependencyObject dp, bool value)
    {
        dp.SetValue(IsUpdatingProperty, value);
    }

    private static void OnPasswordPropertyChanged(DependencyObject sender,
        DependencyPropertyChangedEventArgs e)
    {
        // The sender is assumed to be a PasswordBox.
        PasswordBox passwordBox = (sender as PasswordBox)!;
        // The handler is removed so that assigning Password does not raise PasswordChanged back
        // into SetPassword. It is added again afterwards whether or not Attach was set.
        passwordBox.PasswordChanged -= PasswordChanged;

        // The box is not assigned when the change came from typing, because that assignment would
        // reset the box's text state.
        if (!GetIsUpdating(passwordBox))
        {
            passwordBox.Password = (string)e.NewValue;
        }
        passwordBox.PasswordChanged += PasswordChanged;
    }

    private static void Attach(DependencyObject sender,
        DependencyPropertyChangedEventArgs e)
    {
        if (sender is not PasswordBox passwordBox)
            return;

        // Removing the old handler first stops it from being subscribed twice when Attach is
        // toggled.
        if ((bool)e.OldValue)
        {
            passwordBox.PasswordChanged -= PasswordChanged;
        }

        if ((bool)e.NewValue)
        {
            passwordBox.PasswordChanged += PasswordChanged;
        }
    }

    private static void PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (sender is not PasswordBox passwordBox)
            return;
        // The flag brackets SetPassword so that OnPasswordPropertyChanged leaves the box
        // untouched.
        SetIsUpdating(passwordBox, true);
        SetPassword(passwordBox, passwordBox.Password);
        SetIsUpdating(passwordBox, false);
    }
}
