// Stands in for the IceLink SDK: ECDSA keys and signing, done for real by System.Security.Cryptography.
using System;
using System.Formats.Asn1;
using System.Security.Cryptography;

namespace VALMEBEX.IceLink
{
	public enum EcdsaNamedCurve { P256, P384, P521 }

	public class EcdsaKey
	{
		internal ECDsa Algorithm { get; private set; }

		public EcdsaNamedCurve NamedCurve { get; private set; }

		/// <summary>
		/// Reads a key from PEM ("EC PRIVATE KEY", "PRIVATE KEY" or "PUBLIC KEY").
		/// </summary>
		public static EcdsaKey FromPem(string pem)
		{
			var algorithm = ECDsa.Create();
			algorithm.ImportFromPem(pem);
			var size = algorithm.KeySize;
			return new EcdsaKey
			{
				Algorithm = algorithm,
				NamedCurve = size == 256 ? EcdsaNamedCurve.P256 : size == 384 ? EcdsaNamedCurve.P384 : EcdsaNamedCurve.P521
			};
		}

		public bool HasPrivate()
		{
			try
			{
				return Algorithm.ExportParameters(true).D != null;
			}
			catch (CryptographicException)
			{
				return false;
			}
		}

		/// <summary>
		/// Splits a DER signature (SEQUENCE of INTEGER r, INTEGER s) into r and s, each as long as the curve's field.
		/// </summary>
		public static bool ParseSignature(byte[] signature, ref byte[] x, ref byte[] y)
		{
			try
			{
				var sequence = new AsnReader(signature, AsnEncodingRules.DER).ReadSequence();
				var r = sequence.ReadIntegerBytes().ToArray();
				var s = sequence.ReadIntegerBytes().ToArray();
				var length = Math.Max(FieldLength(r), FieldLength(s));
				x = Pad(r, length);
				y = Pad(s, length);
				return !sequence.HasData;
			}
			catch (AsnContentException)
			{
				return false;
			}
		}

		static int FieldLength(byte[] integer)
		{
			var length = integer.Length > 1 && integer[0] == 0 ? integer.Length - 1 : integer.Length;
			return length <= 32 ? 32 : length <= 48 ? 48 : 66;
		}

		static byte[] Pad(byte[] integer, int length)
		{
			var start = integer.Length > length ? integer.Length - length : 0;
			var padded = new byte[length];
			Buffer.BlockCopy(integer, start, padded, length - (integer.Length - start), integer.Length - start);
			return padded;
		}
	}

	public static class EcdsaCrypto
	{
		/// <summary>
		/// Signs with SHA-2 of the curve's size; returns the DER signature.
		/// </summary>
		public static byte[] Sign(byte[] data, EcdsaKey key)
		{
			var hash = key.NamedCurve == EcdsaNamedCurve.P256 ? HashAlgorithmName.SHA256 : key.NamedCurve == EcdsaNamedCurve.P384 ? HashAlgorithmName.SHA384 : HashAlgorithmName.SHA512;
			return key.Algorithm.SignData(data, hash, DSASignatureFormat.Rfc3279DerSequence);
		}
	}
}
