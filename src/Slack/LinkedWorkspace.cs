/*
 * Holds a workspace's name and ID from JSON; AccessToken is skipped by both JSON and XML
 * serialization.
 */
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Slack
{
	public sealed class LinkedWorkspace
	{
		[JsonProperty("slackWorkSpaceName")]
		public string Name { get; set; }

		[JsonProperty("slackWorkSpaceId")]
		public string Id { get; set; }

		[JsonIgnore]
		[XmlIgnore]
		public string AccessToken { get; set; }
	}
}
