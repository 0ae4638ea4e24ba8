/*
 * Entry point that gives the host a fixed id, a name and an icon from an embedded resource. It
 * creates one SlackOutput module for each module id it is asked for.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using TechSmith.ExtensibilityFramework;
using TechSmith.ExtensibilityFramework.Plugins;

namespace Slack
{
    public sealed class SlackPlugin : TechSmithPlugin
    {
        public override string Id => "{BFDBD8EA-0B06-4D4E-8A1B-86E4082D5166}";

        public override string Name => Constants.PluginName;

        public override Icon PluginIcon
        {
            get
            {
                using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Slack.Slack.ico");
                // Each read of this property builds a new Icon from the embedded resource.
                return new Icon(stream);
            }
        }

        protected override IEnumerable<IFeatureModule> CreateModules(string moduleId)
        {
            return new[] { new SlackOutput(plugin: this, ContextProvider, moduleId) };
        }
    }
}
