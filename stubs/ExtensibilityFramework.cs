// Stand-in for the host application's plug-in SDK (TechSmith.ExtensibilityFramework): the plug-in
// base class and the context look-up, plus the public calls by which a host loads a plug-in. The
// host application itself is not rebuilt.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TechSmith.ExtensibilityFramework
{
	/// <summary>
	/// A part of a plug-in that the host offers, such as an output.
	/// </summary>
	public interface IFeatureModule
	{
	}

	/// <summary>
	/// Hands the plug-in the contexts that the host provides.
	/// </summary>
	public interface IAppContextProvider
	{
		T GetContext<T>() where T : class;
	}

	/// <summary>
	/// The host's side: the contexts it was given, looked up by type.
	/// </summary>
	public sealed class AppContextProvider : IAppContextProvider
	{
		private readonly object[] _contexts;

		public AppContextProvider(params object[] contexts) => _contexts = contexts;

		public T GetContext<T>() where T : class => _contexts.OfType<T>().FirstOrDefault();
	}

	/// <summary>
	/// Base class of every plug-in that the host loads.
	/// </summary>
	public abstract class TechSmithPlugin
	{
		public abstract string Id { get; }

		public abstract string Name { get; }

		public abstract Icon PluginIcon { get; }

		protected IAppContextProvider ContextProvider { get; private set; }

		protected abstract IEnumerable<IFeatureModule> CreateModules(string moduleId);

		/// <summary>
		/// Called by the host once it has loaded the plug-in: hands it the host's contexts and
		/// returns its modules.
		/// </summary>
		public IList<IFeatureModule> Load(IAppContextProvider contextProvider, string moduleId)
		{
			ContextProvider = contextProvider;
			return CreateModules(moduleId).ToList();
		}
	}
}
