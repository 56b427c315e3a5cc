/*
 * Holds the issuer and audience names, and loads an RSA public key from the PEM file at the
 * configured path as a SecurityKey.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Welletec.Vertical.Web.Server;
using Welletec.Vertical.Web.Server.Configuration;
using Microsoft.IdentityModel.Tokens;

namespace Welletec.Vertical.Web.Server;

internal static class JwtTokenOptions
{
	public const string ISSUER = "Welletec";

	public const string AUDIENCE = "Welletec";

	public static SecurityKey GetPublicSecurityKey(IAuthenticationConfig config)
	{
		string publicKeyPath = config.PublicKeyPath;
		if (string.IsNullOrEmpty(publicKeyPath))
		{
			throw new InvalidOperationException("Публичный ключ шифрования не найден.");
		}
		if (!File.Exists(publicKeyPath))
		{
			throw new InvalidOperationException("Публичный ключ шифрования не найден.");
		}
		// Any read or PEM parse error is rethrown as InvalidOperationException with the original
		// as the inner exception. An empty path or an absent file fails earlier with a separate
		// message.
		try
		{
			string pem = File.ReadAllText(publicKeyPath);
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
			rsa.ImportFromPem(pem);
			return new RsaSecurityKey(rsa);
		}
		catch (Exception inner)
		{
			throw new InvalidOperationException("Не удалось прочитать публичный ключ шифрования.", inner);
		}
	}
}
