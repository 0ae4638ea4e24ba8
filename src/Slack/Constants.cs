/*
 * Holds the plugin's name, "Slack", as a compile-time constant.
 */
namespace Slack
{
	class Constants
	{
		public const string PluginName = "Slack";
	}
}
