using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using Aggregator;
using AndroidDevice;
using Android.Content;

/// <summary>
/// The phone the device tests drive, freshly installed, and the content server behind it. The app keeps
/// its database and folders in statics, so the process has one phone storage (also every test's default
/// Android host) and one proxy port, where the server is started and stopped.
/// </summary>
public sealed class Phone : IDisposable
{
	public static readonly string Root = Directory.CreateTempSubdirectory ("phone-").FullName;
	public static readonly string DatabasePath = Path.Combine (Root, "data", "files", "eCommunity.db3");
	static readonly int Port = FreePort ();
	public static readonly string Received = Directory.CreateTempSubdirectory ("received-").FullName;
	static AggregatorServer _server;
	static string _data;

	[ModuleInitializer]
	internal static void UseThePhonesStorage ()
	{
		Directory.CreateDirectory (Path.GetDirectoryName (DatabasePath));
		ContextHost.Current = new ContextHost (Root);
		HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:" + Port);
	}

	static int FreePort ()
	{
		var listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop ();
		return port;
	}

	/// <summary>Starts the server on the repository's data, or on another data folder (restarting it for a change).</summary>
	public static void StartServer (string data = null)
	{
		if (_server != null && _data == data)
			return;
		StopServer ();
		_server = AggregatorServer.Start (Port, _data = data, Received);
		using var store = new X509Store (StoreName.Root, StoreLocation.CurrentUser);
		store.Open (OpenFlags.ReadWrite);
		if (store.Certificates.Find (X509FindType.FindByThumbprint, _server.Ca.Thumbprint, false).Count == 0) {
			store.Add (_server.Ca);
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => {
				using var root = new X509Store (StoreName.Root, StoreLocation.CurrentUser);
				root.Open (OpenFlags.ReadWrite);
				root.Remove (_server.Ca);
			};
		}
	}

	public static void StopServer ()
	{
		_server?.Dispose ();
		_server = null;
	}

	public Phone (bool serverUp = true, string data = null)
	{
		if (serverUp)
			StartServer (data);
		else
			StopServer ();
		Device.Wipe (Root);
		Device = new Device (Root);
		Device.Boot ();
	}

	public Device Device { get; }

	/// <summary>Runs commands in turn and gives what they print.</summary>
	public string Run (params string[] commands) => string.Concat (commands.Select (Device.Run));

	/// <summary>Runs the commands of a line ("a|b|c").</summary>
	public string RunLine (string line) => Run (line.Split ('|'));

	public void Dispose () => Device.Dispose ();
}
