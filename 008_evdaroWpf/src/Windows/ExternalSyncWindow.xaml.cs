using System.Windows;
using System.Windows.Interop;
using evdaro.Communication;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
using evdaro.Competition;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Interaction logic for ExternalSyncWindow.xaml
/// </summary>
public partial class ExternalSyncWindow
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalSyncWindow"/> class.
    /// </summary>
    public ExternalSyncWindow()
	{
		this.SetTheme();
		InitializeComponent();
	}

	/// <summary>
	/// Callback for a received time value.
	/// </summary>
	public void OnTimeReceived(Time time)
    {

    }
}
