// Stand-in for the hosts' TLS certificates: a local CA (kept as ca.pem / ca-key.pem) and a server certificate it signs for the three host names.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Aggregator
{
	public static class Certificates
	{
		public static readonly string[] HostNames = { "push-api.example", "aggregator.example", "tour.example" };
		public const string CaFile = "ca.pem", CaKeyFile = "ca-key.pem";

		/// <summary>The CA kept in dir, made (and written there) on the first start.</summary>
		public static X509Certificate2 LoadOrCreateCa (string dir)
		{
			var certPath = Path.Combine (dir, CaFile);
			var keyPath = Path.Combine (dir, CaKeyFile);
			if (File.Exists (certPath) && File.Exists (keyPath))
				return X509Certificate2.CreateFromPemFile (certPath, keyPath);
			using var key = ECDsa.Create (ECCurve.NamedCurves.nistP256);
			var request = new CertificateRequest ("CN=eCommunity stand-in CA", key, HashAlgorithmName.SHA256);
			request.CertificateExtensions.Add (new X509BasicConstraintsExtension (true, false, 0, true));
			request.CertificateExtensions.Add (new X509KeyUsageExtension (X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
			request.CertificateExtensions.Add (new X509SubjectKeyIdentifierExtension (request.PublicKey, false));
			var ca = request.CreateSelfSigned (DateTimeOffset.UtcNow.AddDays (-1), DateTimeOffset.UtcNow.AddYears (20));
			File.WriteAllText (keyPath, key.ExportPkcs8PrivateKeyPem ());
			File.WriteAllText (certPath, ca.ExportCertificatePem () + "\n");
			return ca;
		}

		/// <summary>A fresh server certificate for HostNames, signed by ca.</summary>
		public static X509Certificate2 CreateServerCertificate (X509Certificate2 ca)
		{
			using var key = ECDsa.Create (ECCurve.NamedCurves.nistP256);
			var request = new CertificateRequest ("CN=" + HostNames [0], key, HashAlgorithmName.SHA256);
			var names = new SubjectAlternativeNameBuilder ();
			foreach (var host in HostNames)
				names.AddDnsName (host);
			request.CertificateExtensions.Add (names.Build ());
			request.CertificateExtensions.Add (new X509BasicConstraintsExtension (false, false, 0, false));
			request.CertificateExtensions.Add (new X509KeyUsageExtension (X509KeyUsageFlags.DigitalSignature, true));
			request.CertificateExtensions.Add (new X509EnhancedKeyUsageExtension (new OidCollection { new Oid ("1.3.6.1.5.5.7.3.1") }, false));
			request.CertificateExtensions.Add (X509AuthorityKeyIdentifierExtension.CreateFromCertificate (ca, true, false));
			var serial = RandomNumberGenerator.GetBytes (16);
			serial [0] &= 0x7F;
			using var cert = request.Create (ca, DateTimeOffset.UtcNow.AddDays (-1), DateTimeOffset.UtcNow.AddYears (1), serial);
			using var withKey = cert.CopyWithPrivateKey (key);
			return X509CertificateLoader.LoadPkcs12 (withKey.Export (X509ContentType.Pkcs12), null);
		}
	}
}
