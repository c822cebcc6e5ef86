// Stand-in for the app's three content servers in one process: Kestrel listeners for HTTP and TLS behind a proxy port the device points at.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Aggregator
{
	public sealed class AggregatorServer : IDisposable
	{
		readonly WebApplication _app;
		readonly ProxyFront _front;

		AggregatorServer (WebApplication app, ProxyFront front, Store store, string caFile, X509Certificate2 ca)
		{
			_app = app;
			_front = front;
			DataDir = store.DataDir;
			ReceivedDir = store.ReceivedDir;
			CaFile = caFile;
			Ca = ca;
		}

		/// <summary>The proxy port: the device's http_proxy and https_proxy.</summary>
		public int Port => _front.Port;
		public string ProxyUrl => "http://127.0.0.1:" + Port;
		public string DataDir { get; }
		public string ReceivedDir { get; }
		/// <summary>The CA that signs the hosts' TLS certificate, as PEM: the device's SSL_CERT_FILE.</summary>
		public string CaFile { get; }
		public X509Certificate2 Ca { get; }
		/// <summary>Cancelled on Ctrl+C or SIGTERM.</summary>
		public CancellationToken Stopping => _app.Lifetime.ApplicationStopping;

		/// <summary>
		/// Starts the server on 127.0.0.1:port (0 = any free port). dataDir defaults to the
		/// repository's stubs/Aggregator/data, receivedDir to "received" beside the data folder.
		/// </summary>
		public static AggregatorServer Start (int port = 8088, string dataDir = null, string receivedDir = null)
		{
			dataDir = Path.GetFullPath (dataDir ?? DefaultDataDir ());
			receivedDir = Path.GetFullPath (receivedDir ?? Path.Combine (Path.GetDirectoryName (dataDir), "received"));
			var store = new Store (dataDir, receivedDir);
			var ca = Certificates.LoadOrCreateCa (receivedDir);
			var serverCertificate = Certificates.CreateServerCertificate (ca);

			var builder = WebApplication.CreateSlimBuilder (new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.ClearProviders ();
			builder.WebHost.UseKestrelHttpsConfiguration ();
			builder.WebHost.ConfigureKestrel (k => {
				k.Listen (IPAddress.Loopback, 0, l => l.Protocols = HttpProtocols.Http1);
				k.Listen (IPAddress.Loopback, 0, l => {
					l.Protocols = HttpProtocols.Http1;
					l.UseHttps (serverCertificate);
				});
			});
			var app = builder.Build ();
			var routes = new Routes ();
			new AggregatorApi (store, routes);
			new TourApi (store, routes);
			new PushApi (store, routes);
			app.Run (routes.Handle);
			app.StartAsync ().GetAwaiter ().GetResult ();

			var addresses = app.Services.GetRequiredService<IServer> ().Features.Get<IServerAddressesFeature> ().Addresses;
			int PortOf (string scheme) => new Uri (addresses.First (a => a.StartsWith (scheme + "://", StringComparison.Ordinal))).Port;
			var front = new ProxyFront (port, PortOf ("http"), PortOf ("https"));
			return new AggregatorServer (app, front, store, Path.Combine (receivedDir, Certificates.CaFile), ca);
		}

		/// <summary>stubs/Aggregator/data in the first folder above the program (or the working folder) that has one.</summary>
		static string DefaultDataDir ()
		{
			foreach (var start in new [] { AppContext.BaseDirectory, Directory.GetCurrentDirectory () }) {
				for (var dir = new DirectoryInfo (start); dir != null; dir = dir.Parent) {
					var data = Path.Combine (dir.FullName, "stubs", "Aggregator", "data");
					if (Directory.Exists (data))
						return data;
				}
			}
			throw new DirectoryNotFoundException ("No stubs/Aggregator/data above " + AppContext.BaseDirectory + "; pass the data folder.");
		}

		public void Dispose ()
		{
			_front.Dispose ();
			_app.StopAsync ().GetAwaiter ().GetResult ();
			((IDisposable)_app).Dispose ();
		}
	}
}
