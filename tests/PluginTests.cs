/*
 * Loads SlackPlugin through Load with the same three contexts that Program builds. Checks that
 * exactly one module comes back and that it is an output.
 */
using System.IO;
using Slack;
using TechSmith.ExtensibilityFramework;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;
using Xunit;

namespace Slack.Tests
{
	public class PluginTests
	{
		[Fact]
		public void HostLoadsThePluginAndGetsOneOutput()
		{
			var contexts = new AppContextProvider(new SignInContext("account-token"), new ProtocolContext(),
				new PluginContext("host", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));

			var modules = new SlackPlugin().Load(contexts, "module");

			Assert.IsAssignableFrom<TechSmithOutput>(Assert.Single(modules));
		}
	}
}
