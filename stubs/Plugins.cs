// Stand-in for the host application's plug-in SDK (TechSmith.ExtensibilityFramework.Plugins): the
// contexts that the host hands a plug-in, and plain host-side versions of them. The host's account
// sign-in is not rebuilt: SignInContext only holds the token that the host was started with.
using System;
using Routines.Utils;

namespace TechSmith.ExtensibilityFramework.Plugins
{
	public sealed class OAuthAuthenticationInfo
	{
		public SecureCredential AccessToken { get; set; }
	}

	/// <summary>
	/// The host's account sign-in.
	/// </summary>
	public interface ISignInContext<out T>
	{
		event EventHandler UserSignedIn;

		bool IsSignedIn();

		T GetAuthenticationInfo();

		void LaunchSignIn();

		void ForceReauthorization();
	}

	/// <summary>
	/// A plain stand-in for the host's account sign-in: signed in when the host was given a token.
	/// It cannot sign anybody in, so launching a sign-in changes nothing.
	/// </summary>
	public sealed class SignInContext : ISignInContext<OAuthAuthenticationInfo>
	{
		private readonly string _accessToken;

		public SignInContext(string accessToken) => _accessToken = accessToken;

		public event EventHandler UserSignedIn { add { } remove { } }

		public bool IsSignedIn() => !string.IsNullOrEmpty(_accessToken);

		public OAuthAuthenticationInfo GetAuthenticationInfo() =>
			new OAuthAuthenticationInfo { AccessToken = new SecureCredential(_accessToken ?? string.Empty) };

		public void LaunchSignIn()
		{
		}

		public void ForceReauthorization()
		{
		}
	}

	public sealed class ProtocolEventArgs : EventArgs
	{
		public ProtocolEventArgs(string protocolString) => ProtocolString = protocolString;

		public string ProtocolString { get; }
	}

	/// <summary>
	/// Tells the plug-in of the host's own URL scheme being opened, as a browser does when a
	/// sign-in or link ends.
	/// </summary>
	public interface IProtocolContext
	{
		event EventHandler<ProtocolEventArgs> ProtocolStringReceived;
	}

	public sealed class ProtocolContext : IProtocolContext
	{
		public event EventHandler<ProtocolEventArgs> ProtocolStringReceived;

		/// <summary>
		/// Called by the host when its URL scheme is opened.
		/// </summary>
		public void Receive(string protocolString) =>
			ProtocolStringReceived?.Invoke(this, new ProtocolEventArgs(protocolString));
	}

	/// <summary>
	/// What the host tells a plug-in of itself.
	/// </summary>
	public interface IPluginContext
	{
		string SettingsDirectory { get; }

		string GetProductName();

		IntPtr GetParentWindowHwnd();
	}

	public sealed class PluginContext : IPluginContext
	{
		private readonly string _productName;

		public PluginContext(string productName, string settingsDirectory) =>
			(_productName, SettingsDirectory) = (productName, settingsDirectory);

		public string SettingsDirectory { get; }

		public string GetProductName() => _productName;

		/// <summary>
		/// The host has no window of its own here, so the plug-in's windows have no owner.
		/// </summary>
		public IntPtr GetParentWindowHwnd() => IntPtr.Zero;
	}
}
