/*
 * Wraps Slack web API calls as form-encoded POSTs that all go through one shared retryer and an
 * HTTP client. Each request sends the token stored by AuthenticateRequests, so that call must come
 * before the others can succeed. ExecutePostRequestAsync and ParseResponse turn each reply into a
 * SlackResponse and store the failure text in a last-error field, which GetLastError reads once
 * and then clears. The channel and direct-message listings page through a conversations endpoint
 * with a cursor, drop unusable channels and return sorted lists. An upload takes three requests:
 * get an upload URL, post the file bytes in chunks, then complete the upload into a channel.
 */
using Newtonsoft.Json.Linq;
using OutputUtils;
using Slack.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Slack
{
    internal sealed class SlackApi
    {
        /// <summary>
        /// Every request goes through this retryer, including the raw file post that bypasses
        /// ExecutePostRequestAsync.
        /// </summary>
        private readonly WebRequestRetryer _webRequestRetryer;
        /// <summary>
        /// Falls back to an HttpClientWrapper when no client is given, so callers can inject their
        /// own transport.
        /// </summary>
        private readonly IHttpClient _client;

        /// <summary>
        /// Sent as the "token" form field on every request; null or empty means IsAuthenticated
        /// reports false.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Written by ExecutePostRequestAsync and ParseResponse on failure, cleared by GetLastError
        /// and by VerifyChannelExistsAsync.
        /// </summary>
        private string _lastWebRequestError;

        public SlackApi(WebRequestRetryer webRequestRetryer, IHttpClient client = null)
        {
            _webRequestRetryer = webRequestRetryer;
            _client = client ?? new HttpClientWrapper();
        }

        public void AuthenticateRequests(string accessToken)
        {
            _accessToken = accessToken;
        }

        public void ClearAuthentication()
        {
            // Empty rather than null, but IsAuthenticated treats both the same way.
            _accessToken = string.Empty;
        }

        public bool IsAuthenticated()
        {
            return !string.IsNullOrEmpty(_accessToken);
        }

        /// <summary>
        /// Read-once: it reports whether any text was stored, hands it back and clears it, so a
        /// second call returns false until another request fails. A failure that stored empty text
        /// also reports false here.
        /// </summary>
        public bool GetLastError(out string error)
        {
            bool hadError = !string.IsNullOrEmpty(_lastWebRequestError);
            error = _lastWebRequestError;
            _lastWebRequestError = string.Empty;
            return hadError;
        }

        /// <summary>
        /// Returns false as soon as one step fails or cancellation is seen, so the completion call
        /// is only made after the bytes were accepted.
        /// </summary>
        public async Task<bool> SendFileAsync(FileMetadata file, string fileName, string channelId,
                                              string message, IOutputListener listener, CancellationToken cancelToken)
        {
            // Get URL to upload file to.
            var parameters = new Dictionary<string, string>()
            {
                {"token", _accessToken },
                {"filename", fileName },
                {"length", file.FileSize.ToString(CultureInfo.InvariantCulture) }
            };
            // Both values come from the first reply; the file id later tells the completion call
            // which uploaded bytes to post.
            string uploadUrl;
            string fileId;
            using (var uploadUrlForm = new FormUrlEncodedContent(parameters))
            {
                // The file size is formatted with the invariant culture so the "length" field
                // holds plain digits on every locale.
                SlackResponse response = await ExecutePostRequestAsync(Endpoints.GetUploadUrl, uploadUrlForm, cancelToken).ConfigureAwait(false);
                if (!response.Success || cancelToken.IsCancellationRequested)
                {
                    return false;
                }

                uploadUrl = response.Content["upload_url"].Value<string>();
                fileId = response.Content["file_id"].Value<string>();
            }

            // File.OpenRead throws if the path is missing; that exception is not turned into a
            // false result.
            using (FileStream stream = File.OpenRead(file.FilePath))
            {
                // Sends the stream in chunks of 5242880 bytes (5 × 1024 × 1024) and passes the
                // output listener along with them.
                using (var fileContent = new ChunkedStreamContent(stream, 5242880, listener))
                {
                    // Send file to provided URL.
                    using (HttpResponseMessage fileResponse = await _webRequestRetryer.DoRequestAsync(() => _client.PostAsync(uploadUrl, fileContent, cancelToken), cancelToken).ConfigureAwait(false))
                    {
                        // A null response from the retryer counts as failure. Cancellation after a
                        // successful post also stops here, so the completion request is skipped.
                        if (!(fileResponse?.IsSuccessStatusCode == true) || cancelToken.IsCancellationRequested)
                        {
                            return false;
                        }
                    }
                }

                // Complete upload.
                string timeNow = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture);
                // The title is the local time with hyphens in the time part, formatted with the
                // invariant culture.
                var completeUploadParameters = new Dictionary<string, string>();
                completeUploadParameters.Add("token", _accessToken);
                // The "files" field is a JSON array holding one object that pairs the file id from
                // the first reply with the timestamp title.
                completeUploadParameters.Add("files", "[{ \"id\":\"" + fileId + "\", \"title\":\"" + timeNow + "\" }]");
                completeUploadParameters.Add("channel_id", channelId);
                completeUploadParameters.Add("initial_comment", message);
                using (var completeUploadForm = new FormUrlEncodedContent(completeUploadParameters))
                {
                    SlackResponse completeUploadResponse = await ExecutePostRequestAsync(Endpoints.CompleteUpload, completeUploadForm, cancelToken).ConfigureAwait(false);
                    // Only the success flag is returned; any error text stays stored for
                    // GetLastError.
                    return completeUploadResponse.Success;
                }
            }
        }

        /// <summary>
        /// Returns null if any page fails. Otherwise it returns public channels sorted by name,
        /// followed by private channels sorted by name.
        /// </summary>
        public async Task<List<ChannelData>> GetChannelListAsync(CancellationToken cancelToken)
        {
            IEnumerable<JToken> channels = await GetConversationsAsync(typesList: "public_channel,private_channel", cancelToken).ConfigureAwait(false);
            if (channels == null)
            {
                return null;
            }

            var channelList = new List<ChannelData>();
            var privateChannelList = new List<ChannelData>();
            foreach (var channel in channels)
            {
                if (!IsValidChannel(channel))
                {
                    continue;
                }

                var channelData = channel.ToObject<ChannelData>();
                // An explicit is_private flag overrides whatever Type was deserialized. Entries
                // whose Type is neither public nor private are dropped by the switch below.
                bool? isPrivate = channel.Value<bool?>("is_private");
                if (isPrivate == true)
                {
                    channelData.Type = ChannelType.PrivateChannel;
                }

                switch (channelData.Type)
                {
                    case ChannelType.PublicChannel:
                        channelList.Add(channelData);
                        break;
                    case ChannelType.PrivateChannel:
                        privateChannelList.Add(channelData);
                        break;
                }
            }

            // Ordinal case-insensitive, so "alpha" sorts before "Beta".
            channelList.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));
            privateChannelList.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));

            // The capacity is set to the exact combined count, so the two AddRange calls never
            // grow the list.
            var finalList = new List<ChannelData>(channelList.Count + privateChannelList.Count);
            finalList.AddRange(channelList);
            finalList.AddRange(privateChannelList);
            return finalList;
        }

        /// <summary>
        /// Returns null if the conversation or user lookup fails. Otherwise it returns one-to-one
        /// messages sorted by name, then group messages sorted by name. Conversations that are
        /// neither kind are skipped.
        /// </summary>
        public async Task<List<ChannelData>> GetDirectMessageListAsync(CancellationToken cancelToken)
        {
            IEnumerable<JToken> conversations = await GetConversationsAsync(typesList: "im,mpim", cancelToken).ConfigureAwait(false);
            if (conversations == null)
            {
                return null;
            }

            var imList = new List<ChannelData>();
            var mpImList = new List<ChannelData>();
            List<UserData> userList = null; // only gets set if there is an IM in the channel list (see below)
            foreach (var channel in conversations)
            {
                if (!IsValidChannel(channel))
                {
                    continue;
                }

                var channelData = channel.ToObject<ChannelData>();
                bool? isIM = channel.Value<bool?>("is_im");
                if (isIM == true)
                {
                    // We use a separate user API call to grab the IM partner's real name instead of
                    // the default display name, which is the user's handle. In order to prevent
                    // always doing this extra call, only do it if we have an IM in the list.
                    userList ??= await GetUserDataListAsync(cancelToken).ConfigureAwait(false);
                    // A failed user lookup fails the whole listing rather than returning messages
                    // without names.
                    if (userList == null)
                    {
                        return null;
                    }

                    string userId = channel["user"].Value<string>();
                    // If no user matches the id, Name stays null, and string.Compare sorts null
                    // names before all others.
                    channelData.Name = userList.FirstOrDefault(x => string.Equals(x.Id, userId, StringComparison.OrdinalIgnoreCase))?.Profile.RealName;
                    channelData.Type = ChannelType.InstantMessage;
                    imList.Add(channelData);
                }
                else
                {
                    bool? isMPIM = channel.Value<bool?>("is_mpim");
                    if (isMPIM == true)
                    {
                        // The group's display name is built from its purpose text rather than from
                        // the deserialized name.
                        string mpimName = channel["purpose"]["value"].Value<string>();
                        int firstMention = mpimName.IndexOf('@');
                        // Takes the text from the first '@', drops every '@' and turns spaces into
                        // ", ": "Group with @ann @bob" gives "ann, bob". A purpose with no '@' is
                        // the name as it stands.
                        channelData.Name = firstMention < 0 ? mpimName : mpimName.Substring(firstMention).Replace("@", string.Empty).Replace(" ", ", ");
                        channelData.Type = ChannelType.InstantMessage;
                        mpImList.Add(channelData);
                    }
                }
            }

            imList.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));
            mpImList.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase));

            var finalList = new List<ChannelData>(imList.Count + mpImList.Count);
            finalList.AddRange(imList);
            finalList.AddRange(mpImList);
            return finalList;
        }

        /// <summary>
        /// Each pass sends the current cursor, which is null on the first page, and appends that
        /// page's "channels" array. It stops when response_metadata is absent or next_cursor is
        /// empty. Any failed page returns null and discards the pages already gathered.
        /// </summary>
        private async Task<IEnumerable<JToken>> GetConversationsAsync(string typesList, CancellationToken cancelToken)
        {
            bool done = false;
            string cursor = null; // Used for paging
            var channels = new List<JToken>();

            while (!done)
            {
                var parameters = new Dictionary<string, string>();
                parameters.Add("token", _accessToken);
                parameters.Add("types", typesList);
                parameters.Add("exclude_archived", "true");
                parameters.Add("cursor", cursor);

                // A using declaration inside the loop disposes each page's form at the end of that
                // pass.
                using var form = new FormUrlEncodedContent(parameters);
                var response = await ExecutePostRequestAsync(Endpoints.Conversations, form, cancelToken).ConfigureAwait(false);
                if (!response.Success)
                {
                    return null;
                }

                var content = response.Content;
                cursor = content.TryGetValue("response_metadata", out var metadataToken) ? metadataToken.Value<string>("next_cursor") : null;
                done = string.IsNullOrEmpty(cursor);
                channels.AddRange(content["channels"].ToObject<List<JToken>>());
            }

            return channels;
        }

        /// <summary>
        /// Pages the same way as GetConversationsAsync, 200 members per request. Each member is
        /// converted to UserData only after all pages have arrived, and a failed page returns null.
        /// </summary>
        private async Task<List<UserData>> GetUserDataListAsync(CancellationToken cancelToken)
        {
            bool done = false;
            string cursor = null; // Used for paging
            var users = new List<JToken>();

            while (!done)
            {
                var parameters = new Dictionary<string, string>()
                {
                    { "token", _accessToken },
                    { "limit", "200" },
                    { "cursor", cursor }
                };
                using (var form = new FormUrlEncodedContent(parameters))
                {
                    SlackResponse response = await ExecutePostRequestAsync(Endpoints.UserList, form, cancelToken).ConfigureAwait(false);
                    if (!response.Success)
                    {
                        return null;
                    }

                    JObject content = response.Content;
                    cursor = content.TryGetValue("response_metadata", out JToken metadataToken) ? metadataToken.Value<string>("next_cursor") : null;
                    done = string.IsNullOrEmpty(cursor);
                    users.AddRange(content["members"].ToObject<List<JToken>>());
                }
            }

            return users.Select(x => x.ToObject<UserData>()).ToList();
        }

        /// <summary>
        /// The request runs on a token source that is never cancelled, so it cannot be stopped from
        /// outside. On a failed request the stored error is cleared, so a channel that no longer
        /// exists leaves nothing for GetLastError.
        /// </summary>
        public async Task<bool> VerifyChannelExistsAsync(ChannelData channel)
        {
            var parameters = new Dictionary<string, string>()
            {
                {"token", _accessToken },
                {"channel", channel.Id }
            };
            using (var form = new FormUrlEncodedContent(parameters))
            {
                using var cancelTokenSource = new CancellationTokenSource();
                SlackResponse response = await ExecutePostRequestAsync(Endpoints.ConversationsInfo, form, cancelTokenSource.Token).ConfigureAwait(false);
                if (response.Success)
                {
                    return IsValidChannel(response.Content["channel"]);
                }

                _lastWebRequestError = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// A missing flag counts in favour of the channel: no is_member means member, and no
        /// is_archived means not archived. For example, an entry with only is_archived false
        /// passes.
        /// </summary>
        private static bool IsValidChannel(JToken channelToken)
        {
            return (channelToken.Value<bool?>("is_member") ?? true) &&
                    !(channelToken.Value<bool?>("is_archived") ?? false);
        }

        /// <summary>
        /// A null response or a non-success status stores the reason phrase (empty when there is
        /// none) and returns a failure with null Content. Callers read Content only after checking
        /// Success. The response is disposed after its body is read.
        /// </summary>
        private async Task<SlackResponse> ExecutePostRequestAsync(string endpoint, HttpContent content, CancellationToken token)
        {
            using (HttpResponseMessage response = await _webRequestRetryer.DoRequestAsync(() => _client.PostAsync(endpoint, content, token), token).ConfigureAwait(false))
            {
                if (response?.IsSuccessStatusCode != true)
                {
                    _lastWebRequestError = response?.ReasonPhrase ?? string.Empty;
                    return new SlackResponse(success: false, content: null);
                }

                string responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return ParseResponse(responseString);
            }
        }

        private SlackResponse ParseResponse(string responseString)
        {
            // JObject.Parse throws on a body that is not JSON; that exception reaches the caller.
            var root = JObject.Parse(responseString);
            if (root["ok"].Value<bool>())
            {
                return new SlackResponse(success: true, content: root);
            }
            else
            {
                // On "ok" false the "error" code is stored, and the parsed root is still returned
                // with the failure.
                _lastWebRequestError = root["error"].Value<string>();
                return new SlackResponse(success: false, content: root);
            }
        }
    }
}
