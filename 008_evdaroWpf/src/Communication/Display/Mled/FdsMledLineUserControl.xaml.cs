/*
 * Shows one FdsMledLine by splitting its text into parts whenever the data context changes and
 * feeding them to an items control.
 */
using System;
using System.Windows.Controls;
using evdaro.Communication.Display.Mled;
 
namespace evdaro.Wpf.Communication.Display.Mled;
 
public partial class FdsMledLineUserControl : UserControl
{
    public FdsMledLineUserControl()
    {
        InitializeComponent();
    }
 
    private void OnInitialized(object? sender, EventArgs e)
    {
    }
 
    private void OnDataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        // Contexts that are not an FdsMledLine, including null, leave the previous ItemsSource in
        // place.
        if (DataContext is not FdsMledLine mledLine)
            return;
 
        // The parts are computed once per context change, so later edits to Text on the same line
        // object are not reflected.
        var parts = FdsMledLine.GetPartsFromText(mledLine.Text);
        PartsItemsControl.ItemsSource = parts;
    }
}
