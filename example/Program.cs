// The host's part, and no more: it builds the host's contexts from the stand-ins in stubs/, loads
// the plug-in, and runs its output's two steps on the file named on the command line.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Slack;
using TechSmith.ExtensibilityFramework;
using TechSmith.ExtensibilityFramework.Plugins;
using TechSmith.ExtensibilityFramework.Plugins.Output;

namespace Example
{
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: Example FILE [ACCOUNT_TOKEN]  (or the token in the ACCOUNT_TOKEN environment variable)");
				return 2;
			}

#if WPF
			// A desktop host runs its plug-ins inside its WPF application.
			var application = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
			int exitCode = 1;
			application.Startup += async (_, _) =>
			{
				exitCode = await ShareAsync(args);
				application.Shutdown();
			};
			application.Run();
			return exitCode;
#else
			return ShareAsync(args).GetAwaiter().GetResult();
#endif
		}

		private static async Task<int> ShareAsync(string[] args)
		{
			string accountToken = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("ACCOUNT_TOKEN");
			string settingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlackOutputExample");
			var contexts = new AppContextProvider(new SignInContext(accountToken), new ProtocolContext(),
				new PluginContext("example", settingsDirectory));

			var output = (TechSmithOutput)new SlackPlugin().Load(contexts, "slack-output")[0];
			var file = new FileMetadata { FilePath = Path.GetFullPath(args[0]), FileSize = new FileInfo(args[0]).Length };

			bool prepared;
			try
			{
				prepared = await output.PrepareAsync(Path.GetFileName(file.FilePath), new[] { file });
			}
			catch (FileNotFoundException e) when (e.FileName?.StartsWith("Presentation", StringComparison.Ordinal) == true)
			{
				Console.WriteLine("This machine cannot show the sign-in and share windows: they need WPF, which runs only on Windows.");
				return 1;
			}

			if (!prepared)
			{
				Console.WriteLine("Cancelled.");
				return 1;
			}

			OutputResultInfo result = await output.RunAsync(new[] { file }, new ConsoleListener(), CancellationToken.None);
			Console.WriteLine($"{result.Result}: {result.Message}");
			if (result.Result == OutputResult.Success)
			{
				Console.WriteLine(result.ClipboardData);
			}

			return result.Result == OutputResult.Success ? 0 : 1;
		}

		private sealed class ConsoleListener : IOutputListener
		{
			public void ReportOutputProgress(int percentComplete, int stage) => Console.WriteLine($"{percentComplete}%");
		}
	}
}
