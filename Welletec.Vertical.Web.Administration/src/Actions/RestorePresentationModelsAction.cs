/*
 * Restores presentation models from a JSON file on disk into the application profile, as a
 * background action that reports progress as a list of steps. Start clears the steps, creates a
 * cancellation source and runs Process on the thread pool. Process reads and parses the file, then
 * finds the session product whose Id equals Globals.LoodsmanId. It hands the array and that
 * product's database configuration to SavePresentationModelsAsync, which writes it under the
 * database's PresentationModels profile node. Each stage adds a step in state Start and marks it
 * Complete, or Abort on failure; GetState derives the overall state from the task.
 */
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Welletec.Common.Web;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Shared.Models;

namespace Welletec.Vertical.Web.Administration.Actions;

internal class RestorePresentationModelsAction : IAction, IDisposable
{
    /// <summary>
    /// Relative path, so it is resolved against the process's current working directory.
    /// </summary>
    private readonly string _FilePath;
    /// <summary>
    /// Both stay null until Start; a null task is what GetState reports as NonStart.
    /// </summary>
    private CancellationTokenSource? _CancellationTokenSource;
    private Task? _Task;

    public List<ActionStep> Steps { get; } = [];

    public RestorePresentationModelsAction()
    {
        Id = Guid.Parse("A27B1F0C-9D23-4B41-B0AB-1F6F1E6D7C92");
        Name = "Восстановление моделей деревьев";

        _FilePath = "./RestoreFiles";
    }

    #region IAction members

    public Guid Id { get; }

    public string Name { get; }

    public Task Start(ActionExecutionContext context)
    {
        // Cleared so a restarted action shows only the steps of the current run.
        Steps.Clear();

        _CancellationTokenSource = new CancellationTokenSource();
        // Start returns at once; the returned task faults with InvalidDataException if any stage
        // of Process fails.
        _Task = Task.Run(() => Process(context, _CancellationTokenSource.Token));

        return _Task;
    }

    public TechProcessState GetState()
    {
        // The order matters: IsCompleted is also true for canceled and faulted tasks, so those
        // checks must come before it.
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

        // Cancel only signals the token, and Process observes it in the file read and the profile
        // calls. Because Process wraps any exception, a cancelled run faults, so GetState reports
        // Abort rather than Stop.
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

    /// <summary>
    /// Any failure while ensuring or writing the node, including cancellation, is rethrown as
    /// InvalidOperationException with the same message and no inner exception.
    /// </summary>
    internal static async Task SavePresentationModelsAsync(ActionExecutionContext actionContext, JsonArray presentationModels, string databaseName, CancellationToken cancellationToken)
    {
        Profile? lProfile = await Profile.OpenAsync(new ProfilesClient(actionContext.CreateHttpClient(cancellationToken)), VerticalEnvironment.ApplicationId, cancellationToken: cancellationToken);
        if (lProfile is null)
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);

        try
        {
            ProfileNode lProfileNode = await lProfile.EnsureNodeAsync([databaseName, "PresentationModels"], cancellationToken: cancellationToken);
            await lProfileNode.WritePresentationModelsJsonAsync(presentationModels, cancellationToken);
        }
        catch
        {
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
        }
    }

    private async Task Process(ActionExecutionContext context, CancellationToken cancellationToken)
    {
        ActionStep lCurrentStep = AddStep(Resources.DownloadPresentationModelsFromFile);

        try
        {
            // With the default folder this is ./RestoreFiles/TreeModels/PresentationModels.json.
            string lPresentationFile = Path.Combine(_FilePath, "TreeModels", "PresentationModels.json");
            if (!File.Exists(lPresentationFile))
                throw new FileNotFoundException(Resources.DistributivePresentationModelFileNotFound);

            string lContent = await File.ReadAllTextAsync(lPresentationFile, cancellationToken);
            JsonNode? lJsonModelsNode = JsonNode.Parse(lContent);
            // The top level must be a JSON array; an object, a scalar or the literal null is
            // rejected. Malformed text already throws from JsonNode.Parse.
            if (lJsonModelsNode is not JsonArray lPresentationModels)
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
            lCurrentStep = AddStep(Resources.ProcessingSavePresentationModels);

            await SavePresentationModelsAsync(
                context,
                lPresentationModels,
                lProduct.Database.Configuration,
                cancellationToken);

            lCurrentStep.State = TechProcessState.Complete;
        }
        catch (Exception ex)
        {
            // Marks whichever step was current as failed, then wraps the cause as the inner
            // exception.
            lCurrentStep.State = TechProcessState.Abort;
            throw new InvalidDataException(Resources.CantRestorePresentationModel, ex);
        }
    }

    private ActionStep AddStep(string name)
    {
        ActionStep lActionStep = new ActionStep(name)
        {
            State = TechProcessState.Start,
        };
        Steps.Add(lActionStep);

        // Debug.WriteLine is compiled only into builds that define DEBUG.
        Debug.WriteLine($"{this}.{nameof(AddStep)}({name})");

        return lActionStep;
    }
}
