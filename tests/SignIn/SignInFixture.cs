using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SignIn;
using Xunit;
using ZenreTix.SuperID.WinClient.Contracts;
using ZenreTix.SuperID.WinClient.Util;
using ZenreTix.SuperId.WinClient.Contracts;
using ZenreTix.SuperId.WinClient.Services;

namespace ZenreTix.Tests.SignIn
{
	/// <summary>
	/// Runs the stand-in sign-in service on 127.0.0.1 and a free port, and puts the stand-in
	/// browser (stubs/SignIn/browser/xdg-open) first on PATH for the browser the client starts.
	/// </summary>
	public sealed class SignInFixture : IDisposable
	{
		private readonly string _path = Environment.GetEnvironmentVariable("PATH");

		public SignInFixture()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			Service = new SignInService($"http://127.0.0.1:{port}/login/");
			Service.Start();

			var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!File.Exists(Path.Combine(root.FullName, "ZenreTix.slnx")))
				root = root.Parent;
			Environment.SetEnvironmentVariable("PATH", Path.Combine(root.FullName, "stubs", "SignIn", "browser") + Path.PathSeparator + _path);
		}

		public SignInService Service { get; }

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("PATH", _path);
			Service.Dispose();
		}
	}

	[CollectionDefinition("SignIn")]
	public class SignInCollection : ICollectionFixture<SignInFixture>
	{
	}

	/// <summary>
	/// The site's requirements as WellKnownLoginService makes them from the stand-in's discovery
	/// document; only the discovery and sign-in URLs, which its rule puts on https without a port,
	/// point at the stand-in.
	/// </summary>
	public class StandInLoginService : ISuperIdLoginService
	{
		private readonly SignInService _service;

		public StandInLoginService(SignInService service)
		{
			_service = service;
		}

		public AuthenticationRequirements GetAuthenticationRequirements(Uri siteUri)
		{
			var wellKnown = HttpHelper.GetObjectFromHttp<WellKnownResponse>(_service.WellKnownUrl);
			var requirements = WellKnownLoginService.GetAuthenticationRequirementsFrom(siteUri, wellKnown);
			requirements.WellKnownEndpoint = _service.WellKnownUrl;
			requirements.SuperIdLoginUrl = new Uri(_service.RootUrl);
			return requirements;
		}
	}
}
