// Stands in for the IceLink SDK: a DTLS certificate, self-signed ECDSA P-256 (System.Security.Cryptography), known to
// the peer by the SHA-256 fingerprint the session description carries.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace VALMEBEX.IceLink
{
	public class Certificate
	{
		/// <summary>
		/// The SHA-256 of the DER certificate, as "AB:CD:...".
		/// </summary>
		public string Fingerprint { get; private set; }

		public static Certificate GenerateCertificate()
		{
			using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				var request = new CertificateRequest("CN=IceLink", key, HashAlgorithmName.SHA256);
				using (var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30)))
				{
					return new Certificate { Fingerprint = BitConverter.ToString(SHA256.HashData(certificate.RawData)).Replace('-', ':') };
				}
			}
		}
	}
}
