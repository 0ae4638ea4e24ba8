using Newtonsoft.Json;

namespace Slack
{
	public sealed class ChannelData
	{
		/// <summary>
		/// The ID of the channel.
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; set; }

		/// <summary>
		/// The name of the channel.
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; set; }

		public ChannelType Type { get; set; }

		/// <summary>
		/// Channels are equal when their Id matches, whatever the name or type; the hash follows Id
		/// so lookups agree.
		/// </summary>
		public override bool Equals(object obj) =>
			(obj as ChannelData)?.Id == Id;

		public override int GetHashCode() =>
			Id?.GetHashCode() ?? 0;
	}
}
