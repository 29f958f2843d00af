/*
 * Base for the classes that bind a communication object to a WPF element. It holds the element and
 * its original string content, and it paints the element with one of three shared brushes picked
 * by connection state. The brushes are looked up once in the application resources, with green,
 * orange and red as fallbacks. Painting and clearing act on the element kind: background for Panel
 * and Control, fill for Shape, and nothing for any other element. Content can change only when the
 * element is a ContentControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using evdaro.Communication;
using evdaro.Wpf.Extensions;

namespace evdaro.Wpf.Communication.Extensions;
using Application = System.Windows.Application;

public abstract class CommunicationWithControlBase
{
    internal readonly FrameworkElement _element;
    /// <summary>
    /// The element's Content when it was a string at construction, otherwise an empty string.
    /// Refreshes use it to restore or wrap the original text after they have replaced Content.
    /// </summary>
    internal readonly string _content;
    
    /// <summary>
    /// The brushes are static, so every binding shares them. Only the static constructor sets them,
    /// so they are resolved once.
    /// </summary>
    private static Brush _connectedBrush;
    private static Brush _connectingBrush;
    private static Brush _disconnectedBrush;

    /// <summary>
    /// Reads Application.Current, so an application object must exist when this type is first used,
    /// or type initialization fails.
    /// </summary>
    static CommunicationWithControlBase()
    {
        SetBrushes();
    }

    public CommunicationWithControlBase(FrameworkElement element)
    {
        _element = element;
        _content = (element as ContentControl)?.Content as string ?? "";
        element.Unloaded += Element_Unloaded;
    }

    private void Element_Unloaded(object s, RoutedEventArgs e)
    {
        _element.Unloaded -= Element_Unloaded;
    }
    
    private static void SetBrushes()
    {
        _connectedBrush = (Application.Current.TryFindResource("ConnectedBrush") as Brush)
                          ?? new SolidColorBrush(Colors.LightGreen);
        _connectingBrush = (Application.Current.TryFindResource("ConnectingBrush") as Brush)
                           ?? new SolidColorBrush(Colors.Orange);
        _disconnectedBrush = (Application.Current.TryFindResource("DisconnectedBrush") as Brush)
                             ?? new SolidColorBrush(Colors.Red);
    }

    /// <summary>
    /// Any state other than the three listed throws ArgumentOutOfRangeException.
    /// </summary>
    public static Brush GetColor(ConnectionState connectionState) => connectionState switch
    {
        ConnectionState.Disconnected => _disconnectedBrush,
        ConnectionState.Connecting => _connectingBrush,
        ConnectionState.Connected => _connectedBrush,
        _ => throw new ArgumentOutOfRangeException(),
    };

    internal void SetColor(ConnectionState connectionState)
    {
        SetColor(_element, connectionState);
    }
    
    /// <summary>
    /// Uses the same state-to-brush mapping as GetColor and applies the brush through SetBrush.
    /// </summary>
    public static void SetColor(FrameworkElement element, ConnectionState connectionState)
    {
        var brush = connectionState switch
        {
            ConnectionState.Disconnected => _disconnectedBrush,
            ConnectionState.Connecting => _connectingBrush,
            ConnectionState.Connected => _connectedBrush,
            _ => throw new ArgumentOutOfRangeException(),
        };
        SetBrush(element, brush);
    }

    /// <summary>
    /// Builds a new brush on every call.
    /// </summary>
    internal void SetBrush(Color color)
    {
        var brush = new SolidColorBrush(color);
        SetBrush(brush);
    }

    internal void SetBrush(Brush brush)
    {
        SetBrush(_element, brush);
    }

    /// <summary>
    /// Elements that are not a Panel, Control or Shape are left unchanged without an error.
    /// </summary>
    public static void SetBrush(FrameworkElement element, Brush brush)
    {
        if (element is Panel panel)
        {
            panel.Background = brush;
        }
        else if (element is Control control)
        {
            control.Background = brush;
        }
        else if (element is Shape shape)
        {
            shape.Fill = brush;
        }
    }

    internal void ClearBrush()
    {
        if (_element is Panel panel)
        {
            panel.ClearValue(Panel.BackgroundProperty);
        }
        else if (_element is Control control)
        {
            control.ClearValue(Control.BackgroundProperty);
        }
        else if (_element is Shape shape)
        {
            shape.ClearValue(Shape.FillProperty);
        }
    }

    /// <summary>
    /// Has no effect when the element is not a ContentControl. The same is true of the overload
    /// below that takes an element.
    /// </summary>
    internal void SetContentControlContent(string content)
    {
        if (_element is ContentControl contentControl)
        {
            contentControl.Content = content;
        }
    }

    internal void SetToolTip(string toolTip)
    {
        _element.ToolTip = toolTip;
    }

    internal void SetContentControlContent(FrameworkElement content)
    {
        if (_element is ContentControl contentControl)
        {
            contentControl.Content = content;
        }
    }
}
