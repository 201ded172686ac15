/*
 * Classifies token strings by format: two checks look for fixed prefixes, and one asks the JWT
 * handler whether the string can be read as a JSON Web Token. The combined checks OR these
 * together, and the online check leaves out the "7t:" kind.
 */
using System;

using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;

namespace ZenreTix.SuperID.WinClient
{
	public static class AuthTokenHelper
	{
		public static bool IsSevenNetserverToken(string value)
		{
			// A null value is treated as empty, and lowercasing makes the prefix test
			// case-insensitive, so "7T:abc" also returns true.
			value = (value ?? "").ToLowerInvariant();

			return value.StartsWith("7t:");
		}

		public static bool IsEigthNetServerAccesToken(string value)
		{
			value = (value ?? "").ToLowerInvariant();

			return value.StartsWith("8a:");
		}

		public static bool IsJsonWebToken(string value)
		{
			return new JwtSecurityTokenHandler().CanReadToken(value);
		}

		public static bool IsAuthenticationToken(string value)
		{
			return IsSevenNetserverToken(value) || IsEigthNetServerAccesToken(value) || IsJsonWebToken(value);
		}

		public static bool IsOnlineAuthenticationToken(string value)
		{
			return IsEigthNetServerAccesToken(value) || IsJsonWebToken(value);
		}
	}
}
