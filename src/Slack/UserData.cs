using Newtonsoft.Json;

namespace Slack
{
	/// <summary>
	/// A user entry, whose readable name lives in Profile.
	/// </summary>
	public sealed class UserData
	{
		/// <summary>
		/// The ID of the user.
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; set; }

		/// <summary>
		/// The display profile of the user.
		/// </summary>
		[JsonProperty("profile")]
		public ProfileData Profile { get; set; }
	}
}
