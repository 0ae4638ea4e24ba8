/*
 * Code-behind for the share dialog that binds the view to its ShareDialogViewModel and keeps focus
 * and accessibility names in step with the controls. The DataContext is set before
 * InitializeComponent so bindings find it as the XAML loads. A visibility-change handler for
 * NoWorkspaceTextBlock is attached in the constructor and detached on Unloaded, because the
 * descriptor keeps a handler registered until it is removed.
 */
using OutputCommon.UI;
using System;
using System.ComponentModel;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using PluginResources = Slack.Properties.Resources;

namespace Slack.Dialogs
{
	internal sealed partial class ShareDialogContent : CommonPluginDialogContent
	{
		public ShareDialogContent(ShareDialogViewModel model)
		{
			DataContext = model;
			InitializeComponent();

			_visibilityPropertyDescriptor.AddValueChanged(NoWorkspaceTextBlock, OnNoWorkspaceTextBlockVisibilityChanged);
			Unloaded += OnUnloaded;
		}

		private void OnChannelComboBoxDropDownClosed(object sender, EventArgs e)
		{
			MessageTextBox.Focus();
		}

		/// <summary>
		/// Return or Space toggles the workspace submenu and sets its automation name to the
		/// Workspace resource text, a colon and the header, so screen readers announce the current
		/// workspace; a null header gives an empty name part.
		/// </summary>
		private void OnWorkspaceMenuKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Space)
			{
				var workspaceMenuItem = sender as MenuItem;
				if (workspaceMenuItem != null)
				{
					string workspaceName = workspaceMenuItem.Header?.ToString() ?? string.Empty;
					AutomationProperties.SetName(workspaceMenuItem, $"{PluginResources.Workspace}: {workspaceName}");
					workspaceMenuItem.IsSubmenuOpen = !workspaceMenuItem.IsSubmenuOpen;
				}
			}
		}
		
		private void OnNoWorkspaceTextBlockVisibilityChanged(object sender, EventArgs e)
		{
			if (NoWorkspaceTextBlock.Visibility == System.Windows.Visibility.Visible)
			{
				AutomationProperties.SetName(NoWorkspaceTextBlock, PluginResources.NoWorkspaceMessage);
			}
			else
			{
				AutomationProperties.SetName(NoWorkspaceTextBlock, PluginResources.WorkspaceMessage);
			}
		}

		private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			_visibilityPropertyDescriptor.RemoveValueChanged(NoWorkspaceTextBlock, OnNoWorkspaceTextBlockVisibilityChanged);
		}

		private readonly DependencyPropertyDescriptor _visibilityPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(TextBlock.VisibilityProperty, typeof(TextBlock));
	}
}
