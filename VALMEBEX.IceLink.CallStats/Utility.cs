using System;
using System.Text;

using VALMEBEX.IceLink.CallStats.Data;

namespace VALMEBEX.IceLink.CallStats
{
	/// <summary>
	/// A utility class that contains static methods that we probably needed at many places
	/// </summary>
	internal static class Utility
	{
		/// <summary>
		/// Converts DateTime object to CallStats Timestamp
		/// </summary>
		/// <param name="datetime">The datetime value.</param>
		/// <returns>Returns the string equivalent of datetime value in CallStats timestamp value</returns>
		internal static string DateTimeToCallStatsMillis(DateTime datetime)
		{
			// The precision is milliseconds only; the fraction is always ".000".
			return UnixTimestamp.DateTimeToUnixMillis(datetime).ToString() + ".000";
		}

		/// <summary>
		/// Converts a CallStats happening timestamp to DateTimeValue
		/// </summary>
		/// <param name="unixTimestamp">The unixTimestamp in string</param>
		/// <returns>Returns the DateTime equivalent of Unix timestamp value</returns>
		internal static DateTime CallStatsMillisToDateTime(string unixTimestamp)
		{
			// Only the part before the first '.' is kept, so "123.456" reads as 123 ms. A null
			// input throws.
			return UnixTimestamp.UnixMillisToDateTime(ParseAssistant.ParseLongValue(unixTimestamp.Split('.')[0]));
		}

		/// <summary>
		/// Creates the signed JWT string
		/// </summary>
		/// <param name="privateKey">The ECDSA Private key used to signed</param>
		/// <param name="claim">The JWT Claim object containing all the requisites in a token</param>
		/// <returns>Returns the JWT string</returns>
		internal static string SignJWT(EcdsaKey privateKey, JwtClaim claim)
		{
			try
			{
				var jwtHeader = new JwtHeader
				{
					Algorithm = "ES256",
					Type = "JWT"
				};

				// The signing input is the UTF-8 bytes of "base64url(header).base64url(claim)".
				var headerBytes = Encoding.UTF8.GetBytes(JwtHeader.ToJson(jwtHeader));
				var claimBytes = Encoding.UTF8.GetBytes(JwtClaim.ToJson(claim));

				var jwtWithoutSignature = Base64UrlEncode(headerBytes) + "." + Base64UrlEncode(claimBytes);

				var jwtBytes = Encoding.UTF8.GetBytes(jwtWithoutSignature);

				// A P-256 private key is required; anything else throws before signing.
				if (privateKey == null || !privateKey.HasPrivate())
				{
					throw new Exception("Private key is missing.");
				}

				if (privateKey.NamedCurve != EcdsaNamedCurve.P256)
				{
					throw new Exception("Unsupported named curve.");
				}

				var signature = EcdsaCrypto.Sign(jwtBytes, privateKey);

				byte[] signatureX = null;
				byte[] signatureY = null;

				if (!EcdsaKey.ParseSignature(signature, ref signatureX, ref signatureY))
				{
					throw new Exception("Invalid signature.");
				}

				// ES256 in JWS takes the two signature halves concatenated in raw form, X first,
				// then Y.
				var signedSignature = new byte[signatureX.Length + signatureY.Length];

				BitAssistant.Copy(signatureX, 0, signedSignature, 0, signatureX.Length);
				BitAssistant.Copy(signatureY, 0, signedSignature, signatureX.Length, signatureY.Length);

				return jwtWithoutSignature + "." + Base64UrlEncode(signedSignature);
			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Check if the token is expired.
		/// </summary>
		/// <param name="jwtToken">JWT token string</param>
		/// <returns>True, if it's expired.</returns>
		internal static bool IsExpired(string jwtToken)
		{
			// Null or empty tokens count as expired.
			if (!string.IsNullOrEmpty(jwtToken))
			{
				// A token without a '.' throws IndexOutOfRangeException here.
				string claimPart = jwtToken.Split('.')[1];
				if (!string.IsNullOrEmpty(claimPart))
				{
					string claimString = Encoding.UTF8.GetString(Base64UrlDecode(claimPart));
					var claim = JwtClaim.FromJson(claimString);

					// The token counts as expired from the exp second onward, including when now
					// equals exp.
					if (UnixTimestamp.DateTimeToUnix(DateTime.UtcNow) >= claim.Expiry)
						return true;
					else
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Encode a message according to 'base64url' rules
		/// </summary>
		/// <param name="input">Bytes to be encoded</param>
		/// <returns>Returns the encoded string</returns>
		internal static string Base64UrlEncode(byte[] input)
		{
			// Padding is stripped and '+' and '/' become '-' and '_'; for example, one input byte
			// gives two characters instead of four.
			return Base64.Encode(input).Split('=')[0].Replace("+", "-").Replace("/", "_");
		}

		/// <summary>
		/// Decode a message according to 'base64url' rules
		/// </summary>
		/// <param name="input">The string to be decoded</param>
		/// <returns>returns the corresponding bytes</returns>
		internal static byte[] Base64UrlDecode(string input)
		{
			string s = input;

			s = s.Replace("-", "+");
			s = s.Replace("_", "/");

			// This restores the padding stripped on encode: a length of 6 gets "==" and a length
			// of 7 gets "=". A remainder of 1 cannot come from valid base64, so it throws.
			switch (s.Length % 4)
			{
				case 0:
					break;
				case 2:
					s += "==";
					break;
				case 3:
					s += "=";
					break;
				default:
					throw new Exception("Illegal base64url string!");
			}

			return Base64.Decode(s);
		}
	}
}
