// Stand-in for the host application's plug-in SDK (TechSmith.ExtensibilityFramework.Plugins.Output):
// the output module base class and what passes between it and the host, with the public calls by
// which a host runs an output's two steps.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TechSmith.ExtensibilityFramework.Plugins.Output
{
	public sealed class FileMetadata
	{
		public string FilePath { get; set; }

		public long FileSize { get; set; }
	}

	/// <summary>
	/// Shows the host's progress for a running output.
	/// </summary>
	public interface IOutputListener
	{
		void ReportOutputProgress(int percentComplete, int stage);
	}

	public enum OutputResult
	{
		Success,
		Failed,
		Cancelled
	}

	public sealed class OutputResultInfo
	{
		public OutputResult Result { get; set; }

		public string Message { get; set; }

		public Action OpenOutputDestinationAction { get; set; }

		public string ClipboardData { get; set; }

		public IList<string> OutputLocations { get; set; }
	}

	/// <summary>
	/// Base class of an output: the host first runs the prepare step, where the user makes the
	/// choices, and then, only when that step returned true, the output step.
	/// </summary>
	public abstract class TechSmithOutput : IFeatureModule
	{
		protected TechSmithOutput(TechSmithPlugin plugin, IAppContextProvider contextProvider, string moduleId)
		{
			PluginContext = contextProvider.GetContext<IPluginContext>();
		}

		protected IPluginContext PluginContext { get; }

		protected string SettingsDirectory => PluginContext.SettingsDirectory;

		public virtual bool CanCancel => false;

		public virtual bool CanReportProgress => false;

		protected OutputResultInfo CancelledResult => new OutputResultInfo { Result = OutputResult.Cancelled };

		protected OutputResultInfo FailedResult(string message) =>
			new OutputResultInfo { Result = OutputResult.Failed, Message = message };

		protected abstract Task<bool> PrepareOutputAsync(string suggestedFileName, IEnumerable<FileMetadata> files, bool promptlessOutput);

		protected abstract Task<OutputResultInfo> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken);

		/// <summary>
		/// The host's first step; false means the user stopped the output.
		/// </summary>
		public Task<bool> PrepareAsync(string suggestedFileName, IEnumerable<FileMetadata> files, bool promptlessOutput = false) =>
			PrepareOutputAsync(suggestedFileName, files, promptlessOutput);

		/// <summary>
		/// The host's second step.
		/// </summary>
		public Task<OutputResultInfo> RunAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken) =>
			OutputAsync(files, listener, cancelToken);
	}
}
