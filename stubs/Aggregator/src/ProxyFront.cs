// Stand-in for the network between the device and the hosts: an HTTP proxy port that hands plain requests to the HTTP listener and tunnels CONNECT to the TLS one.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Aggregator
{
	public sealed class ProxyFront : IDisposable
	{
		readonly TcpListener _listener;
		readonly int _httpPort, _httpsPort;

		public ProxyFront (int port, int httpPort, int httpsPort)
		{
			_httpPort = httpPort;
			_httpsPort = httpsPort;
			_listener = new TcpListener (IPAddress.Loopback, port);
			_listener.Start ();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			_ = AcceptLoop ();
		}

		public int Port { get; }

		async Task AcceptLoop ()
		{
			while (true) {
				Socket client;
				try {
					client = await _listener.AcceptSocketAsync ();
				} catch (Exception) {
					return;
				}
				_ = Serve (client);
			}
		}

		/// <summary>
		/// Reads the request head. "CONNECT host:443" is answered 200 and the connection is joined to
		/// the TLS listener (its certificate covers the stand-in hosts); anything else, head
		/// included, is joined to the HTTP listener, which reads the proxy-form request itself.
		/// </summary>
		async Task Serve (Socket client)
		{
			try {
				await Relay (client);
			} catch (Exception) {
			} finally {
				client.Dispose ();
			}
		}

		async Task Relay (Socket client)
		{
			var head = new byte [16384];
			int length = 0, end;
			while ((end = HeadEnd (head, length)) < 0) {
				if (length == head.Length)
					return;
				int n = await client.ReceiveAsync (head.AsMemory (length), SocketFlags.None);
				if (n == 0)
					return;
				length += n;
			}
			var firstLine = Encoding.ASCII.GetString (head, 0, Array.IndexOf (head, (byte)'\r'));
			var connect = firstLine.StartsWith ("CONNECT ", StringComparison.OrdinalIgnoreCase);
			if (connect) {
				var host = firstLine.Split (' ') [1].Split (':') [0];
				var known = Array.IndexOf (Certificates.HostNames, host.ToLowerInvariant ()) >= 0;
				await client.SendAsync (Encoding.ASCII.GetBytes (known ? "HTTP/1.1 200 Connection established\r\n\r\n" : "HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\n\r\n"), SocketFlags.None);
				if (!known)
					return;
			}
			using var server = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			await server.ConnectAsync (IPAddress.Loopback, connect ? _httpsPort : _httpPort);
			var rest = connect ? head.AsMemory (end, length - end) : head.AsMemory (0, length);
			if (rest.Length > 0)
				await server.SendAsync (rest, SocketFlags.None);
			await Task.WhenAll (Pump (client, server), Pump (server, client));
		}

		/// <summary>The index just past the head's blank line, or -1 when it has not all arrived.</summary>
		static int HeadEnd (byte[] buffer, int length)
		{
			for (int i = 3; i < length; i++) {
				if (buffer [i - 3] == '\r' && buffer [i - 2] == '\n' && buffer [i - 1] == '\r' && buffer [i] == '\n')
					return i + 1;
			}
			return -1;
		}

		static async Task Pump (Socket from, Socket to)
		{
			var buffer = new byte [65536];
			try {
				int n;
				while ((n = await from.ReceiveAsync (buffer, SocketFlags.None)) > 0)
					await to.SendAsync (buffer.AsMemory (0, n), SocketFlags.None);
				to.Shutdown (SocketShutdown.Send);
			} catch (Exception) {
				try { to.Shutdown (SocketShutdown.Both); } catch (Exception) { }
			}
		}

		public void Dispose ()
		{
			_listener.Stop ();
		}
	}
}
