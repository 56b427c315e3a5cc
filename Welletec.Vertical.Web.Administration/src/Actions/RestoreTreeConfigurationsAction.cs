/*
 * Restores saved tree-table configurations as a background action. Start runs Process on the
 * thread pool. Process reads a JSON array from
 * RestoreFiles/TreeConfigurations/TreeConfigurations.json, finds the session product whose Id
 * equals Globals.LoodsmanId, and writes the array into a profile node named after that product's
 * database configuration. Each stage is added to Steps through AddStep and ends as Completed or
 * Failed. Stop cancels through the shared token source and then disposes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Client;
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration.Helpers;
namespace Welletec.Vertical.Web.Administration.Actions;

using Welletec.Common.Web.Profiles;
using Loodsman;

internal class RestoreTreeConfigurationsAction : IAction {
    /// <summary>
    /// The path is relative, so it resolves against the process's current working directory.
    /// </summary>
    private readonly string _FilePath;
    private Task? _Task;
    private CancellationTokenSource? _CancellationTokenSource;

    public List<ActionStep> Steps { get; } = [];

    public RestoreTreeConfigurationsAction() {
        Id = Guid.Parse("7f3c1c4e-8b7c-4a1e-9d57-2e32c8f0ac91");
        Name = "Восстановление конфигураций дерева-таблицы";
        _FilePath = "./RestoreFiles";
    }

    public Guid Id { get; }
    public string Name { get; }

    /// <summary>
    /// Each run clears the earlier steps and gets a fresh token source. GetState inspects the task
    /// returned here.
    /// </summary>
    public Task Start(ActionExecutionContext context) {
        Steps.Clear();
        _CancellationTokenSource = new CancellationTokenSource();
        _Task = Task.Run(() => Process(context, _CancellationTokenSource.Token));
        return _Task;
    }

    public TechProcessState GetState() {
        if (_Task is null) {
            return TechProcessState.NotStarted;
        }

        // Canceled and faulted tasks also report IsCompleted, so these checks must come before the
        // IsCompleted check.
        if (_Task.IsCanceled) {
            return TechProcessState.NotCompleted;
        }

        if (_Task.IsFaulted) {
            return TechProcessState.Failed;
        }

        if (_Task.IsCompleted) {
            return TechProcessState.Completed;
        }

        return TechProcessState.InProcess;
    }

    /// <summary>
    /// Does nothing before Start or after a first cancellation. Otherwise it cancels, drops the
    /// step list and disposes the token source.
    /// </summary>
    public void Stop() {
        if (_CancellationTokenSource is null || _CancellationTokenSource.IsCancellationRequested) {
            return;
        }

        if (_Task is null) {
            return;
        }

        _CancellationTokenSource.Cancel();
        Steps.Clear();
        Dispose();
    }

    public ActionDto ToDto() => new() {
        Id = Id,
        Name = Name
    };

    #region IDisposable

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
        if (_CancellationTokenSource is null) {
            return;
        }

        if (disposing) {
            _CancellationTokenSource.Dispose();
        }
    }

    #endregion

    /// <summary>
    /// The step variable always holds the stage in progress, so the catch marks exactly that stage
    /// as Failed.
    /// </summary>
    private async Task Process(ActionExecutionContext context, CancellationToken cancellationToken) {
        ActionStep step = AddStep(Resources.DownloadTreeConfigurationsFromFile);

        try
        {
            string treeConfigurationsPath = Path.Combine(_FilePath, "TreeConfigurations", "TreeConfigurations.json");

            if (!File.Exists(treeConfigurationsPath)) {
                throw new FileNotFoundException(Resources.DistributiveSettingsFileNotFound);
            }

            string treeConfigurations = await File.ReadAllTextAsync(treeConfigurationsPath, cancellationToken);
            // Malformed JSON throws while parsing. Valid JSON that is not an array, such as an
            // object or a literal null, is rejected here.
            if (JsonNode.Parse(treeConfigurations) is not JsonArray treeConfigurationsArray) {
                throw new InvalidDataException();
            }

            step.State = TechProcessState.Completed;

            step = AddStep(Resources.ReceiveingSessionInfo);
            var session = await SessionHelper.GetSessionDescriptionAsync(context, cancellationToken);
            var product = session?.ProductsKit?.Products?.FirstOrDefault(item => item.Id == Globals.LoodsmanId);

            // Fails when there is no session, no matching product, or an empty server address or
            // database configuration. The configuration becomes the first segment of the profile
            // node path.
            if (session == null || string.IsNullOrEmpty(product?.Server?.RemoteAddress) || string.IsNullOrEmpty(product.Database?.Configuration)) {
                throw new InvalidDataException(Resources.CantRestoreSettings);
            }

            step.State = TechProcessState.Completed;

            step = AddStep(Resources.ProcessingSaveTreeConfigurations);

            await SaveTreeConfigurationsAsync(context, treeConfigurationsArray, product.Database.Configuration, cancellationToken);

            step.State = TechProcessState.Completed;
        }
        catch (Exception ex) {
            step.State = TechProcessState.Failed;
            throw new InvalidDataException(Resources.CantRestoreSettings, ex);
        }
    }

    /// <summary>
    /// Writes the array under the node path [databaseName, "TreeConfigurations"] of the profile
    /// opened for VerticalEnvironment.ApplicationId.
    /// </summary>
    private async Task SaveTreeConfigurationsAsync(ActionExecutionContext actionContext, JsonArray treeConfigurations, string databaseName, CancellationToken cancellationToken) {
        ProfilesClient profilesClient = new(actionContext.CreateHttpClient(cancellationToken));
        Profile? profile = await Profile.OpenAsync(
            profilesClient,
            VerticalEnvironment.ApplicationId,
            cancellationToken: cancellationToken);
        if (profile is null) {
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
        }

        try
        {
            ProfileNode settingsNode = await profile.EnsureNodeAsync(
                [databaseName, "TreeConfigurations"],
                cancellationToken: cancellationToken);

            await settingsNode.WriteTreeConfigurationsJsonAsync(treeConfigurations, cancellationToken);
        } catch {
            throw new InvalidOperationException(Resources.FailedToWriteVerticalGlobalSettings);
        }
    }

    /// <summary>
    /// New steps start InProcess, and the caller sets the final state on the returned instance.
    /// </summary>
    private ActionStep AddStep(string name) {
        ActionStep step = new(name) {
            State = TechProcessState.InProcess
        };

        Steps.Add(step);
        return step;
    }
}
