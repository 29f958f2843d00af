/*
 * Exposes the same three visibility flags as CommunicationSettingsControl. When the control is
 * loaded, it applies them to the matching parts of a child element named
 * CommunicationSettingsControl. As in that control, the flags take effect only when the Loaded
 * event runs.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Syncfusion.SfSkinManager;

namespace evdaro.Wpf.UserControls.Communication
{
  public partial class TimingSettingsControl : UserControl
  {
    public bool ShowExtendedInformation { get; set; } = true;
    public bool ShowEnabled { get; set; } = true;
    public bool ShowDescription { get; set; } = true;

    public TimingSettingsControl()
    {
      InitializeComponent();
    }

    private void OnInitialized(object sender, EventArgs e)
    {
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // These are the child element's own named parts; its own three flags are left unchanged.
      CommunicationSettingsControl.ExtendedInformationExpander.Visibility = ShowExtendedInformation ? Visibility.Visible : Visibility.Collapsed;
      CommunicationSettingsControl.IsEnabledCheckBox.Visibility = ShowEnabled ? Visibility.Visible : Visibility.Collapsed;
      CommunicationSettingsControl.DescriptionTextBox.Visibility = ShowDescription ? Visibility.Visible : Visibility.Collapsed;
      CommunicationSettingsControl.DescriptionTextBlock.Visibility = ShowDescription ? Visibility.Visible : Visibility.Collapsed;
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
    {
    }

    private void OnSettingsClick(object sender, RoutedEventArgs e)
    {
    }
  }
}
