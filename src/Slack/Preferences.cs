/*
 * Holds posting settings; Message is skipped by XML serialization, but the destination, channel
 * and workspace are kept.
 */
using System.Xml.Serialization;

namespace Slack
{
	public sealed class Preferences
	{
		[XmlIgnore]
		public string Message { get; set; }

		public SlackDestinationType DestinationType { get; set; }
		public ChannelData SelectedChannel { get; set; }
		public LinkedWorkspace SelectedWorkspace { get; set; }
	}
}
