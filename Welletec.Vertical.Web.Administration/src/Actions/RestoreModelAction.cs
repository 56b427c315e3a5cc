/*
 * Restores a tech model from a JSON file and stores it in the profile of the server's
 * configuration database, writing the previous model back when a stage fails. Start clears the
 * step list and runs Process on a background task. GetState reports that task's status, and Stop
 * cancels its token. Process records each stage as an ActionStep while it works: it reads the
 * model, builds its assembly if needed, finds the Loodsman product, keeps the stored model as a
 * backup, writes the new one and runs ImportModelAction. It then reloads the stored model and
 * raises TechModelSaved with it.
 */
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.Scripting;
using Welletec.Vertical.Web.Administration.Helpers;
using System.Linq;

namespace Welletec.Vertical.Web.Administration.Actions;

internal class RestoreModelAction : IAction, IDisposable, ITechModelSavedNotifier
{
	#region Fields
	/// <summary>
	/// Relative path, so it resolves against the process's current directory; the model is read
	/// from RestoreFiles/Model/Model.json.
	/// </summary>
	private readonly string _FilePath;
	private Task _Task;
	private CancellationTokenSource _CancellationTokenSource;
    public event Action<TechModelSaveEventArgs> TechModelSaved;
	#endregion

	#region Properties
	public Guid Id { get; }
	public string Name { get; }
	public List<ActionStep> Steps { get; } = [];
	#endregion

	#region Constructors
	public RestoreModelAction()
	{
		Id = Guid.Parse("3F8A6B1E-4C7E-4D52-9F04-5ED0E3C315A7");
		Name = "Восстановление модели данных";
		_FilePath = "./RestoreFiles";
	}
	#endregion

	#region Methods
	public Task Start(ActionExecutionContext context)
	{
		Steps.Clear();

		_CancellationTokenSource = new();
		// The token is passed only into Process, so cancellation takes effect at the awaited calls
		// that receive it. The returned task is the same one GetState inspects.
		_Task = Task.Run(() => Process(context, _CancellationTokenSource.Token));
		return _Task;
	}

	public TechProcessState GetState()
	{
		if (_Task == null)
			return TechProcessState.Stopped;

		// IsCompleted is also true for cancelled and faulted tasks, so those two checks must come
		// first.
		if (_Task.IsCanceled)
			return TechProcessState.Cancelled;
		else if (_Task.IsFaulted)
			return TechProcessState.Failure;
		else if (_Task.IsCompleted)
			return TechProcessState.Completed;

		return TechProcessState.Executing;
	}

	public void Stop()
	{
		// Does nothing before Start has run or after an earlier Stop.
		if (_CancellationTokenSource == null || _CancellationTokenSource.IsCancellationRequested)
			return;

		if (_Task == null)
			return;

		// Cancel only signals the token; Process may still be running when Stop returns.
		_CancellationTokenSource.Cancel();
		Steps.Clear();

		// The task itself is not disposed: Task.Dispose throws while the restore is still
		// running.
		Dispose();
	}

	public ActionDto ToDto()
	{
		return new ActionDto
		{
			Id = Id,
			Name = Name
		};
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Releases only the token source.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (_CancellationTokenSource == null)
			return;

		if (disposing)
		{
			_CancellationTokenSource.Dispose();
		}
	}

	private async Task Process(ActionExecutionContext context, CancellationToken cancellationToken)
	{
		ActionStep step = AddStep(Resources.DownloadModelFromFile);
		TechModelDto backup = null;
		Profile profile = null;
		ProductsKitProductDto loodsmanProduct = null;
		try
		{
			string jsonPath = Path.Combine(_FilePath, "Model", "Model.json");
			if (!System.IO.File.Exists(jsonPath))
				throw new FileNotFoundException(Resources.DistributiveModelFileNotFound);

			await using var stream = new FileStream(
					jsonPath,
					FileMode.Open,
					FileAccess.Read,
					FileShare.Read,
					bufferSize: 4096,
					useAsync: true
			);

			using var reader = new StreamReader(stream);

			var jsonContent = await reader.ReadToEndAsync(cancellationToken);

			var data = JsonSerializer.Deserialize<TechModelDto>(jsonContent);

			if (data == null)
				throw new InvalidDataException();

			// A file without a compiled assembly is built from its scripts. Any build error
			// rejects the whole file.
			if(data.Assembly == null)
			{
				var result = CsScriptBuilder.Build(data);
				if (result.Errors.Any())
					throw new InvalidDataException();

				data.Assembly = result.Assembly;
			}

			step.State = TechProcessState.Completed;
			step = AddStep(Resources.ReceiveingSessionInfo);
			var session = await SessionHelper.GetSessionDescriptionAsync(context, cancellationToken);
			// Both the server address and the database configuration name must be present. The
			// configuration name becomes the first segment of the profile parameter path.
			loodsmanProduct = session?.ProductsKit?.Products?.FirstOrDefault(item => item.Id == Globals.LoodsmanId);
			if (string.IsNullOrEmpty(loodsmanProduct?.Server?.RemoteAddress) || string.IsNullOrEmpty(loodsmanProduct.Database?.Configuration))
  				throw new InvalidDataException(Resources.CantRestoreSettings);

			step.State = TechProcessState.Completed;
			profile = await Profile.OpenAsync(new ProfilesClient(context.CreateHttpClient(cancellationToken)), VerticalEnvironment.ApplicationId, null, cancellationToken);
			if (profile == null)
				throw new InvalidDataException(Resources.CantRestoreSettings);

			// The stored model is read before it is overwritten, so the catch block can put it
			// back.
			backup = await LoadAsync(profile, loodsmanProduct.Database.Configuration, cancellationToken);

			await AddModelAsync(profile, loodsmanProduct.Database.Configuration, data, cancellationToken);

			step = AddStep(Resources.ProcessingImportModel);
			// The import runs with the same context and is awaited, but it is not given this run's
			// token.
			await new ImportModelAction().Start(context);

			step.State = TechProcessState.Completed;
			// Получаем обновленную конфигурацию
			backup = await LoadAsync(profile, loodsmanProduct.Database.Configuration, cancellationToken);
			if (backup != null)
			{
                ITechModel techModel = TechModelFactory.Load(backup);
                TechModelSaved?.Invoke(new TechModelSaveEventArgs(loodsmanProduct.Database.Configuration, techModel));
            }
		}
		catch (Exception ex)
		{
			step.State = TechProcessState.Failure;
			// The backup goes back only if it was read successfully. CancellationToken.None lets
			// the write-back still run after Stop has cancelled the token.
			if (backup != null && profile != null && !string.IsNullOrEmpty(loodsmanProduct?.Database?.Configuration))
			{
				await AddModelAsync(profile, loodsmanProduct.Database.Configuration, backup, CancellationToken.None);
			}
			throw new InvalidDataException(Resources.CantRestoreModel, ex);
		}
	}

	internal static async Task<TechModelDto> LoadAsync(Profile profile, string databaseName, CancellationToken cancellationToken)
	{
		if (profile == null)
			throw new InvalidDataException(Resources.CantGetModelFromStorage);

		// Reads databaseName/Models/Default. A missing parameter or an empty byte value yields
		// null, meaning there is no stored model.
		var model = await profile.GetParameterAsync(new List<string> { databaseName, "Models", "Default" }, cancellationToken);
		if (model == null)
			return null;

		try
		{
			var data = model.GetValueAs<byte[]>();
			if (data.Length == 0)
				return null;

			return TechModelBinarySerializer.Deserialize(data);
		}
		catch (Exception)
		{
			// Any read or deserialization failure surfaces as the same InvalidDataException, and
			// the inner exception is not kept.
			throw new InvalidDataException(Resources.CantGetModelFromStorage);
		}
	}

	internal static async Task AddModelAsync(Profile profile, string database, TechModelDto data, CancellationToken cancellationToken)
	{
		if (profile == null)
			return;

		var modelParameter = new ProfileParameterDto
		{
			Name = "Default",
			Value = string.Empty,
			ValueType = ProfileParameterValueType.Bytes
		};
		// Creates the Default bytes parameter under database/Models when it is absent. Its empty
		// initial value is then replaced by the serialized model.
		ProfileParameter profileParameter = await profile.EnsureParameterAsync(new List<string> { database, "Models" }, modelParameter, cancellationToken);
		await profileParameter.SetValueAsync(TechModelBinarySerializer.Serialize(data), cancellationToken);
	}

	private ActionStep AddStep(string name)
	{
		// Steps start as Executing; Process marks them Completed or Failure as it advances.
		var step = new ActionStep(name)
		{
			State = TechProcessState.Executing
		};
		Steps.Add(step);

		return step;
	}
	#endregion
}
