/*
 * Supplies the share dialog's list of Slack destinations for one workspace and tracks which one is
 * selected. RefreshChannelsAsync gets the workspace's access token from the retriever if it has
 * none, then authenticates the SlackApi with it. It then loads either the channel list or the
 * direct-message list; each is fetched once and cached until Reset clears both. While a list is
 * being fetched, the displayed list holds a single placeholder entry. ReadyToShare stays false
 * from the start of a refresh until a list and a selection are in place, so a refresh that returns
 * early leaves it false.
 */
using WPFCommonViewModel.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PluginResources = Slack.Properties.Resources;

namespace Slack.Dialogs
{
	internal sealed class ChannelProvider : ViewModelBase
	{
		public ChannelProvider(LinkedWorkspace workspace, IAccessTokenRetriever accessTokenRetriever, SlackApi slackApi)
		{
			_workspace = workspace;
			_accessTokenRetriever = accessTokenRetriever;
			_slackApi = slackApi;

			// Field initializers run before this body, so the list starts with the placeholder
			// already held in _selectedChannel.
			DisplayedChannelList = new List<ChannelData>(1) { SelectedChannel };
		}

		public void Reset()
		{
			_channels = null;
			_directMessages = null;
		}

		public async Task RefreshChannelsAsync(SlackDestinationType destinationType, ChannelData previouslySelectedChannel, CancellationToken cancelToken)
		{
			ReadyToShare = false;

			if (string.IsNullOrEmpty(_workspace.AccessToken))
			{
				_workspace.AccessToken = await _accessTokenRetriever.GetAccessTokenForWorkspaceAsync(_workspace.Id, cancelToken).ConfigureAwait(true);
				// A missing token or a cancellation ends the refresh here with ReadyToShare still
				// false.
				if (string.IsNullOrEmpty(_workspace.AccessToken) || cancelToken.IsCancellationRequested) return;
			}

			_slackApi.AuthenticateRequests(_workspace.AccessToken);

			switch (destinationType)
			{
				case SlackDestinationType.Channel:
				{
					if (_channels == null)
					{
						_channels = await GetChannelsAsync(_slackApi.GetChannelListAsync, cancelToken).ConfigureAwait(true);
					}

					// Null means the fetch was cancelled or returned no entries; the cache stays
					// null so the next refresh fetches again.
					if (_channels == null) return;

					DisplayedChannelList = _channels;
					break;
				}

				case SlackDestinationType.DirectMessage:
				{
					if (_directMessages == null)
					{
						_directMessages = await GetChannelsAsync(_slackApi.GetDirectMessageListAsync, cancelToken).ConfigureAwait(true);
					}

					if (_directMessages == null) return;

					DisplayedChannelList = _directMessages;
					break;
				}
			}

			// Keeps the earlier choice when its Id appears in the new list; otherwise picks the
			// first entry, or null if the list is empty.
			SelectedChannel = previouslySelectedChannel != null && DisplayedChannelList.Any(x => x.Id == previouslySelectedChannel.Id)
				? previouslySelectedChannel : DisplayedChannelList.FirstOrDefault();

			ReadyToShare = true;
		}

		private async Task<List<ChannelData>> GetChannelsAsync(Func<CancellationToken, Task<List<ChannelData>>> getChannelListFunction, CancellationToken cancelToken)
		{
			SelectedChannel = new ChannelData { Name = PluginResources.RetrievingPlaceholder };
			DisplayedChannelList = new List<ChannelData>(1) { SelectedChannel };

			List<ChannelData> channels;
			try { channels = await getChannelListFunction(cancelToken).ConfigureAwait(false); }
			catch (TaskCanceledException) { return null; }

			return cancelToken.IsCancellationRequested || channels == null || channels.Count == 0 ? null : channels;
		}

		public bool ReadyToShare
		{
			get => _readyToShare;
			// WPF is asked to re-evaluate command CanExecute only when SetProperty returns true,
			// so commands bound to this state pick up the change.
			private set { if (SetProperty(ref _readyToShare, value, nameof(ReadyToShare))) { System.Windows.Input.CommandManager.InvalidateRequerySuggested(); } }
		}

		public ChannelData SelectedChannel
		{
			get => _selectedChannel;
			set => SetProperty(ref _selectedChannel, value, nameof(SelectedChannel));
		}

		public List<ChannelData> DisplayedChannelList
		{
			get => _displayedChannels;
			private set => SetProperty(ref _displayedChannels, value, nameof(DisplayedChannelList));
		}

		private readonly LinkedWorkspace _workspace;
		private readonly IAccessTokenRetriever _accessTokenRetriever;
		private readonly SlackApi _slackApi;

		private bool _readyToShare;

		private ChannelData _selectedChannel = new ChannelData { Name = PluginResources.RetrievingPlaceholder };

		private List<ChannelData> _channels;
		private List<ChannelData> _directMessages;
		private List<ChannelData> _displayedChannels;
	}
}
