/*
 * Hosted service that keeps report-building sessions in memory, keyed by id, behind one lock, and
 * lets callers start, stop and query them. Every session shares a single
 * TechReportBuilderSessionRepository. At startup and after each daily timer tick, it stops
 * sessions started more than a day ago and asks the repository to delete outdated data.
 */
using Welletec.Common.Web.Timers;
using Welletec.Vertical.Core;
using Welletec.Vertical.Reports.Builder;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
    internal class ReportBuilderManager : BackgroundService
    {
        private readonly DailyPeriodicTimer _Timer;
        private readonly ILogger<ReportBuilderManager> _Logger;
        private readonly TechReportBuilderSessionRepository _ReportBuilderSessionRepository;

        private readonly Dictionary<Guid, ReportBuilderSession> _Sessions;
        private readonly object _SessionsLock = new object();

        public ReportBuilderManager(DailyPeriodicTimer timer, ILogger<ReportBuilderManager> logger)
        {
            _Timer = timer;
            _Logger = logger;
            _ReportBuilderSessionRepository = new TechReportBuilderSessionRepository();
            _Sessions = new Dictionary<Guid, ReportBuilderSession>();
        }

        public ReportBuilderSession StartSession(Guid sessionId, ReportBuilderContext context)
        {
            var session = new ReportBuilderSession(sessionId, context, _ReportBuilderSessionRepository);

            lock (_SessionsLock)
            {
                // Registration happens before Start, so the session's state can be queried as soon
                // as it runs. A duplicate id makes Add throw, and then the new session is never
                // started.
                _Sessions.Add(sessionId, session);
            }
            session.Start();

            return session;
        }

        public void StopSession(Guid sessionId)
        {
            lock (_SessionsLock)
            {
                // An unknown id is ignored. Stop and Remove happen under the same lock, so no
                // other call sees a stopped session still registered.
                if (!_Sessions.TryGetValue(sessionId, out var session) || session == null)
                    return;

                session.Stop();
                _Sessions.Remove(sessionId);
            }
        }

        public TechProcessDto GetSessionState(Guid sessionId)
        {
            ReportBuilderSession? session;
            lock (_SessionsLock)
            {
                _Sessions.TryGetValue(sessionId, out session);
            }

            // Returns null for an unknown id. GetState is called after the lock is released.
            return session?.GetState();
        }

        public async Task DeleteOutdatedSessions(CancellationToken cancellationToken)
        {
            await Task.Run(async () =>
            {
                _Logger.LogInformation("Запущена процедура удаления неактивных сессий и временных файлов формирования отчетов.");
                    
                try
                {
                    List<Guid> outdated;
                    lock (_SessionsLock)
                    {
                        // The ids are copied under the lock and stopped afterwards through
                        // StopSession, which takes the lock per id. Example: a session started 25
                        // hours ago falls before now minus one day and is removed.
                        outdated = _Sessions.Where(item => item.Value.DateStart < DateTime.Now.AddDays(-1)).Select(item => item.Key).ToList();
                    }

                    foreach(var item in outdated)
                    {
                        StopSession(item);
                    }
                }
                catch(Exception exception)
                {
                    _Logger.LogError(exception, "Не удалось удалить неактивные сессии формирования отчетов.");
                }

                // Kept in a separate try block, so a failure while stopping sessions still lets
                // the temporary data cleanup run.
                try
                {
                    await _ReportBuilderSessionRepository.DeleteOutdatedData(cancellationToken);
                }
                catch(Exception exception)
                {
                    _Logger.LogError(exception, "Не удалось удалить временные файлы формирования отчетов.");
                }
            });
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            //при запуске приложения, что бы не ждать 24 часа, выполняем задачу без ожидания таймера
            await DeleteOutdatedSessions(stoppingToken);

            // The loop ends once stopping is requested or the timer reports no further tick.
            while (!stoppingToken.IsCancellationRequested && await _Timer.WaitForNextTickAsync(stoppingToken))
            {
                await DeleteOutdatedSessions(stoppingToken);
            }
        }
    }
}
