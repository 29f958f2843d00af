/*
 * Shows the Value of a key/value pair as a tree of TreeNode objects. The tree is rebuilt when the
 * window loads, when the refresh button is clicked, and from GlobalChanged while auto-refresh is
 * checked. A node's copy button puts an IPC object path, prefixed with the pair's Key, onto the
 * clipboard.
 */
using evdaro.Wpf.Extensions;
using ScreensInternals.Sources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ScreensServer.Windows
{
	public partial class GlobalWindow : Window
	{
		private readonly KeyValuePair<string, object> global;

		public GlobalWindow(KeyValuePair<string, object> global)
		{
			this.SetTheme();
			this.InitializeComponent();

			this.global = global;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			// The whole pair becomes the DataContext, so bindings can reach both Key and Value.
			this.DataContext = global;

			this.Refresh();
		}

		private void GlobalChanged(object sender, DependencyPropertyChangedEventArgs e) 
		{
			// An indeterminate (null) check box counts as unchecked.
			if (AutoRefreshCheckBox.IsChecked.GetValueOrDefault())
				this.Refresh();
		}

		private void RefreshClicked(object sender, RoutedEventArgs e) 
			=> this.Refresh();

		private void Refresh()
		{
			TreeNode tree = TreeNode.CreateTree((dynamic)this.global.Value);
			// Only the root's children are shown, so each of them drops its link to the hidden
			// root.
			tree.Children.ForEach(c => c.Parent = null);

			this.ObjectTreeView.ItemsSource = tree.Children;
		}

		private void CopyPathClicked(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			var treeNode = button.DataContext as TreeNode;
			// Clicks from buttons whose DataContext is not a TreeNode do nothing.
			if (treeNode == null) return;

			$"{this.global.Key}/IPC/Objects?path={treeNode.Path}".CopyToClipboard();
		}
	}
}
