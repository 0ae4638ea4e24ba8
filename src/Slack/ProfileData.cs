using Newtonsoft.Json;

namespace Slack
{
	/// <summary>
	/// Only the real name is mapped from the user's profile object.
	/// </summary>
	public sealed class ProfileData
	{
		/// <summary>
		/// The "real name" of the profile.
		/// </summary>
		[JsonProperty("real_name")]
		public string RealName { get; set; }
	}
}
