/*
 * Code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows.Controls;

namespace evdaro.Wpf.UserControls.Communication
{
  public partial class CommunicationAndSettingsControl : UserControl
  {
    public CommunicationAndSettingsControl()
    {
      InitializeComponent();
    }
  }
}
