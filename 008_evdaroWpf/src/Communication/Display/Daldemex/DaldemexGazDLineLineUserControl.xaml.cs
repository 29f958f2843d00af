/*
 * Code-behind for a user control whose constructor loads its XAML content via InitializeComponent;
 * both event handlers have empty bodies.
 */
using System;
using System.Windows.Controls;

namespace evdaro.Wpf.Communication.Display.Daldemex;

public partial class DaldemexGazDlineLineUserControl : UserControl
{
    public DaldemexGazDlineLineUserControl()
    {
        InitializeComponent();
    }
     
    private void OnInitialized(object? sender, EventArgs e)
    {
    }

    private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
    }
}
