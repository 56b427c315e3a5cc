/*
 * Base for configurator actions: it builds authenticated HTTP clients for the common server,
 * Loodsman and Polynom from command-line values and a server config file. The constructor reads
 * the config once. Login must succeed before the execution context, any client, the profile model
 * or the repository can be obtained, because each of them reads _ActionContext and only Login sets
 * it. OpenRepository joins the steps: it loads model bytes through the profiles client and pairs
 * them with Loodsman and Polynom clients that the caller creates.
 */
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.Loodsman;
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Polynom;
using Welletec.Vertical.Web;
using Welletec.Vertical.Web.Administration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	internal abstract class ActionBase
	{
		protected readonly CmdLineParameterSet Parameters;

		protected ActionBase(CmdLineParameterSet parameters)
		{
			// The config is read before anything else, so a missing or unreadable config file
			// makes construction itself throw.
			_ServerConfig = LoadServerConfig();
			Parameters = parameters;
		}

		protected async Task Login(CancellationToken cancellationToken)
		{
			// User and password normally come from their defaults in the parameter set. These
			// checks fire when the value after the key is empty: '-u -p x' gives --user an empty
			// string, and the default is not applied.
			var user = Parameters.GetValue("--user")?.ToString();
			if (string.IsNullOrEmpty(user))
				throw new InvalidOperationException("Параметр --user не задан.");

			var password = Parameters.GetValue("--password")?.ToString();
			if (string.IsNullOrEmpty(password))
				throw new InvalidOperationException("Параметр --password не задан.");

			try
			{
				// This client is disposed when the try block ends; later requests go through
				// clients built by the execution context.
				using var http = new HttpClient();
				http.BaseAddress = new Uri(_ServerConfig.CommonServer.LocalAddress);
				var authClient = new AuthenticationClient(http);
				var request = new AuthRequestDto
				{
					Login = user,
					Password = password,
				};
				var response = await authClient.LoginAsync(request, cancellationToken);
				// The response type decides the outcome. Only AuthResponseDto creates the context
				// and each other listed type throws. An unmatched type leaves _ActionContext null,
				// so later calls report missing authentication.
				switch (response)
				{
					case AuthResponseDto successResponse:
						_ActionContext = await ActionExecutionContext.Create(
							 _ServerConfig.Identifier,
							 successResponse.AccessToken, 
							 _ServerConfig.CommonServer.LocalAddress,
							 cancellationToken);
						break;
					case Auth2RequestDto _:
						throw new InvalidOperationException("Требуется двухфакторная аутентификация.");
					case Auth2RegistrationRequestDto _:
						throw new InvalidOperationException("Требуется регистрация второго фактора аутентификации.");
					case AuthErrorDto errorResponse:
						throw new InvalidOperationException(errorResponse.ErrorDescription);
				}
			}
			catch (Exception exception)
			{
				// Every failure, including the throws above, is rewrapped with one generic
				// message; the specific reason stays in the inner exception.
				throw new InvalidOperationException("Не удалось аутентифицироваться в ОСА.", exception);
			}
		}

		protected async Task<ProfilesClient> CreateProfilesClient(CancellationToken cancellationToken)
		{
			if (_ActionContext is null)
				throw new InvalidOperationException("Аутентификация не выполнена.");
			var client = _ActionContext.CreateHttpClient(_ServerConfig.CommonServer.LocalAddress, cancellationToken);
			return new ProfilesClient(client);
		}

		protected ActionExecutionContext CreateActionsManagerContext()
		{
			if (_ActionContext is null)
				throw new InvalidOperationException("Аутентификация не выполнена.");
			return _ActionContext;
		}

		protected async Task<byte[]> LoadModelFromProfiles(CancellationToken cancellationToken)
		{
			//получаем профиль продукта
			var storage = Parameters.GetValue("--database")?.ToString();
			if (string.IsNullOrEmpty(storage))
				throw new InvalidOperationException("Параметр --database не задан.");

			// The profile is opened for this application's id through a profiles client, so Login
			// must have run first.
			Profile? profile = await Profile.OpenAsync(await CreateProfilesClient(cancellationToken), VerticalEnvironment.ApplicationId, null, cancellationToken);
			if (profile == null)
				throw new InvalidOperationException("Не удалось открыть профиль продукта");

			// The model sits under the path [database, Models, Default], so the --database value
			// selects which storage's model is read.
			ProfileParameter? modelParameter = await profile.GetParameterAsync(new List<string> { storage, "Models", "Default" }, cancellationToken);
			if (modelParameter == null)
				throw new InvalidOperationException("Отсутствует параметр профиля с данными модели технологических данных");

			var model = modelParameter.GetValueAs<byte[]>();
			if (model.Length == 0)
				throw new InvalidOperationException("Не заполнен параметр профиля с данными модели технологических данных");

			return model;
		}

		protected async Task<ITechDataRepository> OpenRepository(LoodsmanClient loodsmanClient, PolynomClient polynomClient, CancellationToken cancellationToken)
		{
			var modelContent = await LoadModelFromProfiles(cancellationToken);
			// The model bytes are deserialized first and then loaded into a model; the repository
			// gets freshly created, empty context and user info objects.
			var model = TechModelFactory.Load(TechModelBinarySerializer.Deserialize(modelContent));
			var context = new TechDataContextDto();
			var userInfo = new TechUserInfoDto();
			return TechDataRepositoryFactory.Open(
				loodsmanClient,
				polynomClient,
				model,
				context,
				userInfo);
		}

		protected async Task<LoodsmanClient> CreateLoodsmanClient(CancellationToken cancellationToken)
		{
			if (_ActionContext is null)
				throw new InvalidOperationException("Аутентификация не выполнена.");
			// --server has an empty default, which the parameter set does not apply, so leaving it
			// out reaches this throw.
			var server = Parameters.GetValue("--server")?.ToString();
			if (string.IsNullOrEmpty(server))
				throw new InvalidOperationException("Параметр --server не задан.");
			var database = Parameters.GetValue("--database")?.ToString();
			if (string.IsNullOrEmpty(database))
				throw new InvalidOperationException("Параметр --database не задан.");
			var http = _ActionContext.CreateHttpClient(server, cancellationToken);
			// The database name is sent as a header on every request of this client rather than in
			// the URL.
			http.DefaultRequestHeaders.Add(Globals.LoodsmanDatabaseHeader, database);
			return new LoodsmanClient(http);
		}

		protected async Task<PolynomClient> CreatePolynomClient(CancellationToken cancellationToken)
		{
			if (_ActionContext is null)
				throw new InvalidOperationException("Аутентификация не выполнена.");
			var server = Parameters.GetValue("--server")?.ToString();
			if (string.IsNullOrEmpty(server))
				throw new InvalidOperationException("Параметр --server не задан.");
			var database = Parameters.GetValue("--database")?.ToString();
			if (string.IsNullOrEmpty(database))
				throw new InvalidOperationException("Параметр --database не задан.");
			var httpClient = _ActionContext.CreateHttpClient(server, cancellationToken);
			return new PolynomClient(httpClient);
		}

		#region Implementation

		/// <summary>
		/// Read once in the constructor and used for the server identifier and the common server
		/// address.
		/// </summary>
		private readonly ServerConfigDto _ServerConfig;
		/// <summary>
		/// Null until Login succeeds; each client factory checks it before use.
		/// </summary>
		private ActionExecutionContext? _ActionContext;

		private static ServerConfigDto LoadServerConfig()
		{
			// This relative path resolves against the current working directory, not the
			// executable's folder. It is used when no file exists under WELLETEC_COD_PATH.
			var configFilePath = "./Welletec.Vertical.Web.Server.config";
			var codPath = Path.Combine(GetCodPath(), "Welletec.Vertical.Web.Server.config");
			if (File.Exists(codPath))
				configFilePath = codPath;

			var config = JsonSerializer.Deserialize<ServerConfigDto>(File.ReadAllText(configFilePath));
			// Deserialize returns null when the JSON text is the literal null, so that case gets
			// its own message.
			if (config == null)
				throw new InvalidOperationException($"Не удалось прочитать настройки сервера из '{configFilePath}'.");
			Console.WriteLine("Используются настройки сервера из '{0}'", configFilePath);
			return config;
		}

		private static string GetCodPath()
		{
			// The machine-level variable takes precedence over the process one. With neither set,
			// the empty string makes the combined path just the bare file name.
			var codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);
			if (string.IsNullOrEmpty(codPath))
				codPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
			return codPath ?? string.Empty;
		}

		#endregion
	}
}
