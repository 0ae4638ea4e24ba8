/*
 * Backs a dialog for sharing to a Slack channel. It loads the linked workspaces, keeps one
 * ChannelProvider per workspace, and enables Share once the selected provider reports
 * ReadyToShare. The constructor starts the workspace load without awaiting it. Every change of
 * workspace, whether from the refresh, a menu item, a new link or an unlink, goes through the
 * SelectedWorkspace setter, which swaps the provider and reloads its channels. LinkedWorkspaces
 * and the provider map are always cleared, added to and removed from together. All asynchronous
 * loads share one SingletonTaskRunner, and continuations check its IsDisposed flag to tell that
 * Dispose has run.
 */
using OutputCommon.UI;
using OutputUtils;
using PluginResources = Slack.Properties.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WPFCommonViewModel.Command;
using Slack.Utils;

namespace Slack.Dialogs
{
	sealed class ShareDialogViewModel : CommonPluginDialogViewModel, IDisposable
    {
        private readonly SolvofenApi _solvofenApi;
        private readonly SlackApi _slackApi;
        private readonly IPreferencesManager<Preferences> _prefsManager;
		/// <summary>
		/// The workspace refresh, every channel reload and the unlink call all run through this one
		/// runner, and Dispose disposes it.
		/// </summary>
		private readonly SingletonTaskRunner _taskRunner = new SingletonTaskRunner();
        /// <summary>
        /// The UI thread's dispatcher, taken when the dialog's view model is created; a native
        /// host has no WPF Application to ask for it.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// Holds the provider for each workspace added through AddWorkspace.
        /// SetChannelProviderAsync looks the selected workspace up here.
        /// </summary>
        private readonly Dictionary<LinkedWorkspace, ChannelProvider> _channelProviders = new Dictionary<LinkedWorkspace, ChannelProvider>();

        public Thickness ContentMargin { get; } = new Thickness(32d, 16d, 20d, 16d);

        public Thickness ButtonMargin { get; } = new Thickness(6d, 12d, 6d, 12d);

        /// <summary>
        /// Starts with one placeholder entry so the picker shows text while the first load runs.
        /// RefreshWorkspacesAsync clears it once real workspaces arrive.
        /// </summary>
        public ObservableCollection<LinkedWorkspace> LinkedWorkspaces { get; } = 
            new ObservableCollection<LinkedWorkspace>
            {
                new LinkedWorkspace { Name = PluginResources.RetrievingPlaceholder }
            };

        public ObservableCollection<WorkspaceMenuItemViewModel> WorkspaceMenuItems { get; } =
            new ObservableCollection<WorkspaceMenuItemViewModel>();

        private LinkedWorkspace _selectedWorkspace = new LinkedWorkspace 
        {
            Name = PluginResources.RetrievingPlaceholder
        };

        public ShareDialogViewModel(SolvofenApi solvofenApi,
                                    SlackApi slackApi,
                                    IPreferencesManager<Preferences> prefsManager)
        {
            _solvofenApi = solvofenApi;
            _slackApi = slackApi;
            _prefsManager = prefsManager;
	        // Seeded from saved preferences by writing the field directly, so no change
	        // notification is raised from the constructor.
	        _destinationType = _prefsManager.Preferences.DestinationType;

            // Unsubscribed in Dispose so the API stops calling into the closed dialog.
            _solvofenApi.NewWorkspaceLinked += OnNewWorkspaceLinked;

            // Not awaited, because a constructor cannot await. The load continues in the
            // background and the placeholder stays until it finishes.
            RefreshWorkspacesAsync();

            WindowTitle = PluginResources.ShareWindowTitle;
            PrimaryButtonText = PluginResources.ShareButtonText;
            SecondaryButtonText = PluginResources.CancelButtonText;
        }

        /// <summary>
        /// A null provider, meaning no workspace is selected, yields false. The provider setter
        /// re-queries this check whenever the provider changes.
        /// </summary>
        protected override bool PrimaryButtonIsEnabled() => _selectedChannelProvider?.ReadyToShare ?? false;

        /// <summary>
        /// Verifies that the chosen channel still exists before closing with a true result.
        /// ConfigureAwait(true) keeps each continuation on the UI thread for RequestCloseDialog and
        /// MessageBox.
        /// </summary>
        protected override async void PrimaryButtonHandler()
        {
            if (await _slackApi.VerifyChannelExistsAsync(_selectedChannelProvider.SelectedChannel).ConfigureAwait(true))
            {
                RequestCloseDialog(true);
            }
            else
            {
                // failed to share -- refresh channel list and let user try again
                _selectedChannelProvider.Reset();

                await _taskRunner.RunTaskAsync(token =>
                    _selectedChannelProvider.RefreshChannelsAsync(_destinationType,
                                                                  _prefsManager.Preferences.SelectedChannel,
                                                                  token))
                    .ConfigureAwait(true);

                // Shown only after the reload has finished, so the channel list behind the message
                // is already current.
                MessageBox.Show(PluginResources.ErrorChannelNotAvailable);
            }
        }

        public void Dispose()
        {
            // Once the runner is disposed, the pending continuations in RefreshWorkspacesAsync and
            // the remove command see IsDisposed and stop before touching the collections.
            _taskRunner.Dispose();
            _solvofenApi.NewWorkspaceLinked -= OnNewWorkspaceLinked;
        }

        /// <summary>
        /// NaN is WPF's Auto width, so the content sizes itself.
        /// </summary>
        public double ContentWidth => Double.NaN;

        /// <summary>
        /// Rebuilds the list and the provider map from the loaded workspaces, then reselects the
        /// saved workspace by Id. For example, saved Id B with loaded A, B, C selects B; saved Id D
        /// selects A; an empty load selects null.
        /// </summary>
        private async Task RefreshWorkspacesAsync()
        {
            var workspaces = await _taskRunner.RunTaskAsync(_solvofenApi.GetLinkedWorkspacesAsync)
                .ConfigureAwait(true);

            // workspaces will be null if refresh task was cancelled
            // in that case, no-op and do not throw
            if (_taskRunner.IsDisposed || workspaces == null)
            {
                return;
            }

            var previouslySelectedWorkspace = _prefsManager.Preferences.SelectedWorkspace;

            // Both collections are cleared together, and AddWorkspace refills them as a pair, so
            // each listed workspace has exactly one provider.
            LinkedWorkspaces.Clear();
            _channelProviders.Clear();

            foreach (var workspace in workspaces)
            {
                AddWorkspace(workspace);
            }

            if (LinkedWorkspaces.Any())
            {
                // Assigning the selection here triggers the provider swap and channel reload
                // through the setter.
                SelectedWorkspace = 
                    previouslySelectedWorkspace != null && LinkedWorkspaces.Any(x => x.Id == previouslySelectedWorkspace.Id) ? 
                    LinkedWorkspaces.First(x => x.Id == previouslySelectedWorkspace.Id) :
                    LinkedWorkspaces.First();


                GenerateWorkspaceMenuItems();
            }
            else
            {
                // A null selection clears the provider, which disables Share.
                SelectedWorkspace = null;
            }

            // Stays false until the first load completes, so the picker cannot be used while the
            // placeholder is showing.
            WorkspaceSelectionEnabled = true;
        }

        private void OnNewWorkspaceLinked(object sender, NewWorkspaceEventArgs e)
        {
            // Invoke runs the update on the captured UI dispatcher because it changes bound
            // collections. If the Id is already linked, AddWorkspace returns the listed instance,
            // so the workspace is just reselected.
            _dispatcher.Invoke(() =>
            {
                SelectedWorkspace = AddWorkspace(e.Workspace);

                GenerateWorkspaceMenuItems();
            });
        }

        /// <summary>
        /// Switches to the selected workspace's provider, then reloads its channels for the current
        /// destination type, passing the channel saved in preferences. A null workspace clears the
        /// provider instead.
        /// </summary>
        private async Task SetChannelProviderAsync()
        {
            if (_selectedWorkspace == null)
            {
                SelectedChannelProvider = null;
                return;
            }

            // Requires the workspace to have come through AddWorkspace; otherwise the dictionary
            // indexer throws KeyNotFoundException.
            SelectedChannelProvider = _channelProviders[_selectedWorkspace];

            // Nothing runs after this await, so the thread its continuation resumes on does not
            // matter.
            await _taskRunner.RunTaskAsync(token =>
                _selectedChannelProvider.RefreshChannelsAsync(_destinationType,
                                                              _prefsManager.Preferences.SelectedChannel,
                                                              token))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Builds one item per workspace that selects it, then a null entry, which
        /// MenuItemStyleSelector renders with the separator style, then an Add entry. An empty
        /// workspace list leaves the menu empty.
        /// </summary>
        private void GenerateWorkspaceMenuItems()
        {
            WorkspaceMenuItems.Clear();

            if (!LinkedWorkspaces.Any())
            {
                return;
            }

            foreach (var workspace in LinkedWorkspaces)
            {
                // Since C# 5 each foreach iteration gets a fresh variable, so each command selects
                // its own workspace.
                WorkspaceMenuItems.Add(new WorkspaceMenuItemViewModel(workspace,
                    new RelayCommand(() => SelectedWorkspace = workspace)));
            }

            WorkspaceMenuItems.Add(null);
            // This LinkedWorkspace only carries the menu text; it is never added to the list or
            // the provider map.
            WorkspaceMenuItems.Add(new WorkspaceMenuItemViewModel(
                new LinkedWorkspace { Name = PluginResources.AddNewWorkspaceMenuText }, 
                AddWorkspaceCommand));
        }

        /// <summary>
        /// Matches by Id. With Id A already listed, adding another object with Id A returns the
        /// listed one and creates no provider. Callers should select the returned instance.
        /// </summary>
        private LinkedWorkspace AddWorkspace(LinkedWorkspace workspace)
        {
            var existingWorkspace = LinkedWorkspaces.FirstOrDefault(x => x.Id == workspace.Id);

            if (existingWorkspace != null)
            {
                return existingWorkspace;
            }
            else
            {
                _channelProviders.Add(workspace, new ChannelProvider(workspace, _solvofenApi, _slackApi));
                LinkedWorkspaces.Add(workspace);

                return workspace;
            }
        }

        private ChannelProvider _selectedChannelProvider;
        public ChannelProvider SelectedChannelProvider
        {
            get => _selectedChannelProvider;
            private set
            {
                if (SetProperty(ref _selectedChannelProvider, value))
                {
                    // Makes WPF re-evaluate CanExecute, so the Share button's enabled state
                    // follows the new provider.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public LinkedWorkspace SelectedWorkspace
        {
            get => _selectedWorkspace;
            set
            {
                // Returns early when the value is unchanged, so reselecting the same workspace
                // does not reload its channels.
                if (!SetProperty(ref _selectedWorkspace, value))
                {
                    return;
                }

                Message = string.Empty;

                // Fire and forget: the setter returns before the channels are loaded.
                SetChannelProviderAsync();
            }
        }

		private SlackDestinationType _destinationType;
		public SlackDestinationType DestinationType
		{
			get { return _destinationType; }
			// Setting this only stores the value and notifies. ChangeDestinationTypeCommand is
			// what also reloads the channels.
			set { SetProperty(ref _destinationType, value); }
		}

		private string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        private bool _workspaceSelectionEnabled;
        public bool WorkspaceSelectionEnabled
        {
            get => _workspaceSelectionEnabled;
            private set => SetProperty(ref _workspaceSelectionEnabled, value);
        }

        private ICommand _addWorkspaceCommand;
        public ICommand AddWorkspaceCommand {
            get
            {
                // Created on first access and reused afterwards.
                return _addWorkspaceCommand ?? (_addWorkspaceCommand = new RelayCommand(_solvofenApi.BeginLinkNewWorkspace));
            }
        }

        private ICommand _removeWorkspaceCommand;
        public ICommand RemoveWorkspaceCommand
        {
            get
            {
                return _removeWorkspaceCommand ?? (_removeWorkspaceCommand = new RelayCommand(async () =>
                {
                    // Captured before the await, so the entry removed afterwards is the one that
                    // was unlinked.
                    var workspaceToRemove = _selectedWorkspace;
                    WorkspaceSelectionEnabled = false;

                    var result =
                        await _taskRunner.RunTaskAsync(token => _solvofenApi.UnlinkWorkspaceAsync(workspaceToRemove.Id, token))
                            .ConfigureAwait(true);

                    // Re-enabled before the disposed and failure checks, so the picker is usable
                    // again on every path.
                    WorkspaceSelectionEnabled = true;

                    if (_taskRunner.IsDisposed)
                    {
                        // Dialog closed
                        return;
                    }

                    if (!result)
                    {
                        MessageBox.Show(PluginResources.FailedToUnlinkErrorText);
                        return;
                    }

                    // Removed from both collections together to keep them matched. Selection then
                    // moves to the first remaining workspace, or to null when none remain.
                    LinkedWorkspaces.Remove(workspaceToRemove);
                    _channelProviders.Remove(workspaceToRemove);

                    SelectedWorkspace = LinkedWorkspaces.FirstOrDefault();
                    GenerateWorkspaceMenuItems();

                    await SetChannelProviderAsync().ConfigureAwait(false);

                }));
            }
        }

        private ICommand _changeDestinationTypeCommand;
        public ICommand ChangeDestinationTypeCommand {
            get
            {
                return _changeDestinationTypeCommand ?? (_changeDestinationTypeCommand =
                new RelayCommand<SlackDestinationType>(async destinationType =>
                {
	                // Only an actual change does anything. The new type is stored first, so the
	                // refresh lambda reads it from _destinationType.
	                if (DestinationType != destinationType)
	                {
		                DestinationType = destinationType;

		                // Refreshes the current provider's list for the new type; with no workspace
		                // there is no provider, and the type is used once one is selected.
		                await _taskRunner.RunTaskAsync(token =>
			                _selectedChannelProvider?.RefreshChannelsAsync(_destinationType,
			                                                              _prefsManager.Preferences.SelectedChannel,
			                                                              token) ?? Task.CompletedTask)
			                .ConfigureAwait(false);
	                }
                }));
            }
        }
    }
}
