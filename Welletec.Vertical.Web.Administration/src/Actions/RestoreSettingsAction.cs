/*
 * Restores settings from a JSON file on disk into the application profile, as a background action
 * that reports progress as a list of steps. Start, GetState, Stop and Dispose share one task and
 * one cancellation source. Process reads Settings.json, checks the session's product, and passes
 * the parsed node and that product's database configuration to SaveSettingsAsync.
 * SaveSettingsAsync writes three parts in order: the components text into the Default parameter
 * under Components, then the presentationModels array, then the treeConfigurations array. Only
 * after all three writes succeed does it raise SettingsSaved with the database name.
 */
using Welletec.Vertical.Web.Administration.Helpers;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.Profiles;
using Welletec.Common.Web.DataModels;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Shared.Models;

namespace Welletec.Vertical.Web.Administration.Actions;

internal class RestoreSettingsAction : IAction, IDisposable, ISettingsSavedNotifier
{
    /// <summary>
    /// Raised only at the end of SaveSettingsAsync; a handler exception propagates into Process and
    /// is wrapped like a save failure.
    /// </summary>
    public event Action<SettingsSaveEventArgs>? SettingsSaved;

    /// <summary>
    /// Relative path, so it is resolved against the process's current working directory.
    /// </summary>
    private readonly string _FilePath;
    private Task? _Task;
    private CancellationTokenSource? _CancellationTokenSource;
    public List<ActionStep> Steps { get; } = new List<ActionStep>();

    public RestoreSettingsAction()
    {
        Id = Guid.Parse("D0F1C2A9-6E54-4F39-A9E1-274A98472D4D");
        Name = "Восстановление настроек ВЕРТИКАЛЬ";

        _FilePath = "./RestoreFiles";
    }

    #region IAction members

    public Guid Id { get; }

    public string Name { get; }

    public Task Start(ActionExecutionContext context)
    {
        Steps.Clear();

        _CancellationTokenSource = new CancellationTokenSource();
        // Start returns at once; the returned task faults with InvalidDataException if any stage
        // of Process fails.
        _Task = Task.Run(() => Process(context, _CancellationTokenSource.Token));

        return _Task;
    }

    public TechProcessState GetState()
    {
        // IsCanceled and IsFaulted must be checked before IsCompleted, which is also true for
        // those states.
        if (_Task is null)
            return TechProcessState.NonStart;
        else if (_Task.IsCanceled)
            return TechProcessState.Stop;
        else if (_Task.IsFaulted)
            return TechProcessState.Abort;
        else if (_Task.IsCompleted)
            return TechProcessState.Complete;
        else
            return TechProcessState.Start;
    }

    public void Stop()
    {
        // Makes Stop a no-op before Start or when cancellation was already requested.
        if (_CancellationTokenSource is null || _CancellationTokenSource.IsCancellationRequested)
            return;

        if (_Task is null)
            return;

        _CancellationTokenSource.Cancel();

        Steps.Clear();

        Dispose();
    }

    public ActionDto ToDto() => new ActionDto { Id = Id, Name = Name };

    #endregion
    #region IDisposable members

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_CancellationTokenSource is null)
            return;

        if (disposing)
            _CancellationTokenSource.Dispose();
    }
    #endregion

    private async Task Process(ActionExecutionContext context, CancellationToken cancellationToken)
    {
        ActionStep lCurrentStep = AddStep(Resources.DownloadSettingsModelsFromFile);

        try
        {
            string lSettingsFile = Path.Combine(_FilePath, "Settings", "Settings.json");
            if (!File.Exists(lSettingsFile))
                throw new FileNotFoundException(Resources.DistributiveSettingsFileNotFound);

            string lContent = await File.ReadAllTextAsync(lSettingsFile, cancellationToken);
            JsonNode? lSettingsObj = JsonNode.Parse(lContent);
            // Any JSON value except the literal null passes here; missing keys are defaulted later
            // in SaveSettingsAsync.
            if (lSettingsObj is null)
                throw new InvalidDataException();

            lCurrentStep.State = TechProcessState.Complete;

            //
            //  Получение сведений о сессии
            //
            lCurrentStep = AddStep(Resources.ReceiveingSessionInfo);

            UserSessionDto? lSession = await SessionHelper.GetSessionDescriptionAsync(context, cancellationToken);
            ProductsKitProductDto? lProduct = lSession?.ProductsKit?.Products?.FirstOrDefault(item => item.Id == Globals.LoodsmanId);
            // Only Database.Configuration is used later, but a product without a server
            // RemoteAddress is rejected too.
            if (lSession is null || string.IsNullOrEmpty(lProduct?.Server?.RemoteAddress) || string.IsNullOrEmpty(lProduct.Database?.Configuration))
                throw new InvalidDataException(Resources.CantRestoreSettings);

            lCurrentStep.State = TechProcessState.Complete;

            //
            //  Сохранение AppsProfile
            //
            lCurrentStep = AddStep(Resources.ProcessingSaveSettings);

            await SaveSettingsAsync(
                context,
                lSettingsObj,
                lProduct.Database.Configuration,
                cancellationToken);

            lCurrentStep.State = TechProcessState.Complete;
        }
        catch (Exception ex)
        {
            // A cancelled run is wrapped here as well, so the task faults and GetState reports
            // Abort.
            lCurrentStep.State = TechProcessState.Abort;
            throw new InvalidDataException(Resources.CantRestoreSettings, ex);
        }
    }

    internal async Task SaveSettingsAsync(
        ActionExecutionContext actionContext,
        JsonNode settingsObj,
        string databaseName,
        CancellationToken cancellationToken)
    {
        // A string value yields its text unquoted, while an object or array yields its JSON text.
        // A missing key yields an empty string, which is still written.
        string components = settingsObj["componentsDefinitions"]?.ToString() ?? string.Empty;
        // AsArray throws InvalidOperationException when the key holds a non-array value. This
        // happens before the profile is opened and outside the try blocks, so it reaches Process
        // unwrapped.
        JsonArray presentationModels = settingsObj["presentationModels"]?.AsArray() ?? new JsonArray();
        JsonArray treeConfigurations = settingsObj["treeConfigurations"]?.AsArray() ?? new JsonArray();

        Profile? lProfile = await Profile.OpenAsync(new ProfilesClient(actionContext.CreateHttpClient(cancellationToken)), VerticalEnvironment.ApplicationId, cancellationToken: cancellationToken);
        if (lProfile is null)
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);

        // Запись CDF.
        try
        {
            // The DTO describes a String parameter named Default with an empty value.
            // SetValueAsync then stores the components text into it.
            ProfileParameter profileNode = await lProfile.EnsureParameterAsync([databaseName, "Components"], new ProfileParameterDto { Name = "Default", Value = string.Empty, ValueType = ProfileParameterValueType.String }, cancellationToken);
            await profileNode.SetValueAsync(components, cancellationToken);
        }
        catch
        {
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
        }

        // Запись моделей.
        try
        {
            // The writes are sequential with no rollback: if this one fails, the components
            // written above remain in the profile.
            ProfileNode lProfileNode = await lProfile.EnsureNodeAsync([databaseName, "PresentationModels"], cancellationToken: cancellationToken);
            await lProfileNode.WritePresentationModelsJsonAsync(presentationModels, cancellationToken);
        }
        catch
        {
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
        }

        // Запись конфигураций.
        try
        {
            ProfileNode lProfileNode = await lProfile.EnsureNodeAsync([databaseName, "TreeConfigurations"], cancellationToken: cancellationToken);
            await lProfileNode.WriteTreeConfigurationsJsonAsync(treeConfigurations, cancellationToken);
        }
        catch
        {
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
        }
        
        // Invoked synchronously on the thread-pool thread running Process; subscribers receive the
        // database name that was written to.
        SettingsSaved?.Invoke(new SettingsSaveEventArgs(databaseName));
    }

    private ActionStep AddStep(string name)
    {
        ActionStep lActionStep = new ActionStep(name)
        {
            State = TechProcessState.Start,
        };
        Steps.Add(lActionStep);

        Debug.WriteLine($"{this}.{nameof(AddStep)}({name})");

        return lActionStep;
    }
}
