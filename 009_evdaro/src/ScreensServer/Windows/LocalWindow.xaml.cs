/*
 * Shows an arbitrary object as a tree of TreeNode objects. The tree is rebuilt on load, on the
 * refresh button, and from LocalChanged when auto-refresh is checked. A node's copy button copies
 * its path, prefixed with "Local.", to the clipboard.
 */
using evdaro.Wpf.Extensions;
using ScreensInternals.Sources;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ScreensServer.Windows
{
	public partial class LocalWindow : Window
	{
		private readonly object local;

		public LocalWindow(object local)
		{
			this.SetTheme();
			this.InitializeComponent();

			this.local = local;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			// The object is bound as DataContext before the first tree build.
			this.DataContext = local;

			this.Refresh();
		}

		private void LocalChanged(object sender, DependencyPropertyChangedEventArgs e) 
		{
			// IsChecked is a nullable bool, and null is treated as unchecked.
			if (AutoRefreshCheckBox.IsChecked.GetValueOrDefault())
				this.Refresh();
		}

		private void RefreshClicked(object sender, RoutedEventArgs e) 
			=> this.Refresh();

		private void Refresh()
		{
			// The dynamic cast hands CreateTree the object's runtime type.
			TreeNode tree = TreeNode.CreateTree((dynamic)this.local);
			// The root itself is not displayed, so its children become parentless top-level items.
			tree.Children.ForEach(c => c.Parent = null);

			this.ObjectTreeView.ItemsSource = tree.Children;
		}

		private void CopyPathClicked(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			var treeNode = button.DataContext as TreeNode;
			if (treeNode == null) return;

			$"Local.{treeNode.Path}".CopyToClipboard();
		}
	}
}
