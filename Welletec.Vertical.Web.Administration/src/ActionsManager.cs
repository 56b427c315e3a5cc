/*
 * Runs administration actions one at a time and reports their state. The set of five actions is
 * fixed in the constructor. Start finds the action by id, refuses while any action reports
 * InProgress, and subscribes to the action's save notifications only for the length of the run.
 * While subscribed, a saved model is cached under a "Model:" key, and saved settings or a saved
 * model are announced through DataChanged with the database name.
 */
using Welletec.Vertical.Core;
using Welletec.Vertical.Web.Administration.Actions;
using Welletec.Vertical.Web.Administration.Helpers;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Administration
{
    /// <summary>
    /// Менеджер процедур настройки.
    /// </summary>
    public class ActionsManager
    {
        /// <summary>
        /// Коллекция доступных администратору действий
        /// </summary>
        private readonly List<IAction> _Actions;

        /// <summary>
        /// Логгер
        /// </summary>
        private readonly ILogger<ActionsManager> _Logger;

        /// <summary>
        /// Кеширующее хранилище
        /// </summary>
        private readonly IMemoryCache _Cache;

        /// <summary>
        /// Ids given to Start, Stop and GetState must match one of these five instances.
        /// </summary>
        public ActionsManager(ILogger<ActionsManager> logger,
            IMemoryCache cache)
        {
            _Cache = cache;
            _Actions = [
                new RestoreModelAction(),
                new RestoreSettingsAction(),
                new RestorePresentationModelsAction(),
                new RestoreTreeConfigurationsAction(),
                new ImportModelAction()];

            _Logger = logger;
        }

        /// <summary>
        /// Вызов привел к обновлению технологического справочника.
        /// </summary>
        public event EventHandler<TechDataChangedEventArgs> DataChanged;

        /// <summary>
        /// Handlers run synchronously, so when called from OnTechModelSaved or OnSettingsSaved they
        /// run inside the action's save notification.
        /// </summary>
        public void RaiseDataChangedEvent(TechDataChangedEventArgs e)
        {
            DataChanged?.Invoke(this, e);
        }

        public List<IAction> GetActions()
        {
            // Returns a copy, so callers can change the list without affecting the manager's own
            // list.
            return _Actions.ToList();
        }

        /// <summary>
        /// Запуск процедуры настройки.
        /// </summary>
        /// <param name="context">Контекст выполнения действий администратора</param>
        /// <param name="actionId">Идентификатор действия</param>
        /// <exception cref="InvalidOperationException"></exception>
        public async Task Start(ActionExecutionContext context, Guid actionId)
        {
            var currentAction = _Actions.FirstOrDefault(action => action.Id == actionId);
            if (currentAction is null)
            {
                throw new InvalidOperationException(Resources.UnknownAdministrationActionType);
            }

            // Checks every action, not only the requested one, so a run of any kind is refused
            // while another reports InProgress.
            if (GetStates().Any(item => item.State == Welletec.Vertical.Core.TechProcessState.InProgress))
            {
                throw new InvalidOperationException(Resources.ItIsNotAllowedToRunMoreThanOneAdministrationProcess);
            }

            // Subscribing before the await lets saves made during the run reach the cache. The
            // finally block removes the handlers even when the action throws, so a later run does
            // not add a second copy.
            SubscribeActionEvent(currentAction);
            try
            {
                await currentAction.Start(context);
            }
            catch (Exception ex)
            {
                // Action failures are logged with the action name and not rethrown. Only an
                // unknown id or a busy manager throws to the caller.
                _Logger.LogError(ex, Resources.ActionProcessError, currentAction.Name);
            }
            finally
            {
                UnsubscribeActionEvent(currentAction);
            }
        }

        /// <summary>
        /// Остановка процедуры
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public void Stop(Guid actionId)
        {
            var action = _Actions.FirstOrDefault(action => action.Id == actionId);
            if (action is null)
            {
                throw new InvalidOperationException(Resources.UnknownAdministrationActionType);
            }

            action.Stop();
        }

        /// <summary>
        /// Получение состояния процесса
        /// </summary>
        public ActionState? GetState(Guid? actionId = null)
        {
            IAction? action;
            // With an id, reports that action whatever its state, and throws for an unknown id.
            // Without an id, reports the first action in InProgress, or returns null when none is
            // running.
            if (actionId.HasValue)
            {
                action = _Actions.FirstOrDefault(action => action.Id == actionId.Value);
                if (action is null)
                {
                    throw new InvalidOperationException(Resources.UnknownAdministrationActionType);
                }
            }
            else
            {
                action = _Actions.FirstOrDefault(action => action.GetState() == Welletec.Vertical.Core.TechProcessState.InProgress);
                if (action is null)
                {
                    return null;
                }
            }
            // Steps is copied into a new list, so the snapshot keeps its length and order. The
            // ActionStep objects inside it are still shared with the action.
            return new ActionState(action.Id)
            {
                State = action.GetState(),
                Steps = action.Steps.ToList()
            };
        }

        /// <summary>
        /// Получение префикса для имени базы данных модели в кеше
        /// </summary>
        private static string GetModelDatabaseNamePrefix(string database) => $"Model:{database}";

        /// <summary>
        /// Получение состояние процессов.
        /// </summary>
        /// <returns>Коллекция состояний</returns>
        private IReadOnlyCollection<ActionState> GetStates()
        {
            // States here carry no steps, because only State is needed for the busy check in
            // Start.
            return _Actions.Select(item => new ActionState(item.Id)
            {
                State = item.GetState()
            }).ToList();
        }

        /// <summary>
        /// Подписка на события сохранений в действии
        /// </summary>
        private void SubscribeActionEvent(IAction action)
        {
            // An action may implement either notifier interface, both, or neither. Only the events
            // it implements are subscribed.
            if (action is ITechModelSavedNotifier techModelSavedNotifier)
            {
                techModelSavedNotifier.TechModelSaved += OnTechModelSaved;
            }

            if (action is ISettingsSavedNotifier settingsSavedNotifier)
            {
                settingsSavedNotifier.SettingsSaved += OnSettingsSaved;
            }
        }

        /// <summary>
        /// Отписка от событий сохранений в действии
        /// </summary>
        private void UnsubscribeActionEvent(IAction action)
        {
            if (action is ITechModelSavedNotifier techModelSavedNotifier)
            {
                techModelSavedNotifier.TechModelSaved -= OnTechModelSaved;
            }

            if (action is ISettingsSavedNotifier settingsSavedNotifier)
            {
                settingsSavedNotifier.SettingsSaved -= OnSettingsSaved;
            }
        }

        /// <summary>
        /// Обработчик события сохранения модели в действии
        /// Добавляет модель в кеш и уведомляет подписчиков об изменениях
        /// </summary>
        private void OnTechModelSaved(TechModelSaveEventArgs args)
        {
            // For example, database "Main" gives the key "Model:Main". The cache is written before
            // DataChanged is raised, so handlers can already read the new model.
            AddTechModelToCache(GetModelDatabaseNamePrefix(args.DatabaseName), args.Model);
            ServerMessageDto message = new ServerMessageDto(null, ServerMessageType.TechModel,
                args.DatabaseName);

            RaiseDataChangedEvent(new TechDataChangedEventArgs(message));
        }

        /// <summary>
        /// Обработчик события сохранения настроек в действии
        /// Уведомляет подписчиков об изменениях
        /// </summary>
        private void OnSettingsSaved(SettingsSaveEventArgs args)
        {
            // Settings are not cached; subscribers are only notified.
            ServerMessageDto message = new ServerMessageDto(null, ServerMessageType.Settings,
                args.DatabaseName);
            RaiseDataChangedEvent(new TechDataChangedEventArgs(message));
        }

        /// <summary>
        /// Добавление модели в кеш
        /// </summary>
        private void AddTechModelToCache(string key, ITechModel value)
        {
            // With a null cache nothing is stored, but OnTechModelSaved still raises DataChanged.
            _Cache?.Set(key, value);
        }
    }
}
