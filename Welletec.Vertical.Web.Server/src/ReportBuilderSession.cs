using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

using Welletec.Extensions;
using Welletec.Reports.Builder;
using Welletec.Vertical.Core;
using Welletec.Vertical.Reports.Builder;
using Welletec.Vertical.Web.Server.Data;
using Welletec.Reports;

using LogEntry = Welletec.LogEntry;
using ReportBuilder = Welletec.Vertical.Reports.Builder.ReportBuilder;

namespace Welletec.Vertical.Web.Server;

internal class ReportBuilderSession : IDisposable, ITechProcess
{
	public ReportBuilderSession(Guid sessionId, ReportBuilderContext context, TechReportBuilderSessionRepository sessionRepository)
	{
		_ReportBuilderContext = context;
		_ReportBuilderSessionRepository = sessionRepository;

		_CancellationTokenSource = new CancellationTokenSource();

		SessionId = sessionId;
		DateStart = DateTime.Now;

		_TaskState = TechProcessState.Preparation;
	}

	public void Start()
	{
		if (_TaskState == TechProcessState.Executing)
			return;

		_TaskLogEntries.Clear();

		_TaskState = TechProcessState.Executing;

		// создаем временную папку докменетов для сессии построения отчетов
		System.IO.Directory.CreateDirectory(_ReportBuilderContext.TemporaryPath);

		var reportBuilder = new ReportBuilder();

		// The builder runs on the thread pool; state changes happen in the continuation. The
		// returned task is stored in _Task.
		_Task = Task.Run(() => reportBuilder.StartBuildAsync(_ReportBuilderContext, _CancellationTokenSource.Token))
			.ContinueWith(async task =>
			{
				// Order of checks matters: a fault or cancel wins over the logged-error check, and
				// only a clean run with no Error entries saves results.
				if (task.IsFaulted)
				{
					_TaskState = TechProcessState.Failed;
				}
				else if (task.IsCanceled)
				{
					_TaskState = TechProcessState.Canceled;
				}
				else if (task.IsCompleted)
				{
					// проверка на наличие ошибок
					if (_TaskLogEntries.Any(item => item.Level == LogEntryLevel.Error))
					{
						_TaskState = TechProcessState.Failed;

						return;
					}

					// сохраняем результаты построения в сессию
					try
					{
						await SaveBuilderResults(reportBuilder);
					}
					catch
					{
						// Results that could not be cached fail the session.
						_TaskState = TechProcessState.Failed;

						return;
					}

					// успешное завершение
					_TaskState = TechProcessState.Completed;
				}
			});

		// The log handler is attached after the build has already started, so entries logged
		// before this line are not collected.
		reportBuilder.Logger.EntryAdded += OnLoggerEntryAdded;
	}

	private void OnLoggerEntryAdded(object sender, LogEntryAddedEventArgs e)
	{
		_TaskLogEntries.Enqueue(e.Entry);
	}

	private LogEntryDto Convert(LogEntry source)
	{
		return new LogEntryDto
		{
			Description = source.Description,
			Level = source.Level,
			Message = source.Message,
			Time = source.Time
		};
	}

	private async Task SaveBuilderResults(ReportBuilder reportBuilder)
	{
		ArgumentNullException.ThrowIfNull(reportBuilder, nameof(reportBuilder));

		// Nothing is cached when a package build has no combined report or a non-package build has
		// no reports; the writer then fails to open the parameters file.
		if ((reportBuilder.Parameters.GeneratePackage && reportBuilder.CombinedReport == null)
			|| (!reportBuilder.Parameters.GeneratePackage && reportBuilder.Reports.Count == 0)) // для неукомплектного потенциально может быть несколько отчетов
			return;

		var fileSavingTasks = new List<Task>();

		// A package build caches only the combined report; otherwise every separate report is
		// cached.
		if (reportBuilder.Parameters.GeneratePackage && reportBuilder.CombinedReport != null)
		{
			fileSavingTasks.Add(Task.Run(() => _ReportBuilderSessionRepository.AddSessionReportDocument(SessionId, reportBuilder.CombinedReport, _CancellationTokenSource.Token), _CancellationTokenSource.Token));
		}
		else
		{
			foreach (var report in reportBuilder.Reports)
			{
				fileSavingTasks.Add(Task.Run(() => _ReportBuilderSessionRepository.AddSessionReportDocument(SessionId, report, _CancellationTokenSource.Token), _CancellationTokenSource.Token));
			}
		}

		// Добавляем запись в файл состав комплекта
		fileSavingTasks.Add(Task.Run(async () =>
			{
				var essentials = reportBuilder.Extensions.TechEngineeringChangesExtension.GatherEssentials();
				using (var stream = new MemoryStream())
				{
					// The essentials are saved into memory and rewound to position 0 so
					// AddSessionFile reads the stream from its start.
					essentials.Save(stream);

					// переводим в начало
					stream.Position = 0;

					// записываем в сессию
					await _ReportBuilderSessionRepository.AddSessionFile(SessionId, ESSENTIALS_FILE_NAME, stream, _CancellationTokenSource.Token);
				}
			}));

		// Добавляем запись в файл параметры построения
		fileSavingTasks.Add(Task.Run(async () =>
		{
			using (var stream = new MemoryStream())
			{
				// записываем параметры построения
				await JsonSerializer.SerializeAsync(stream, _ReportBuilderContext.Parameters.ToDto());

				// переводим в начало
				stream.Position = 0;

				// записываем в сессию
				await _ReportBuilderSessionRepository.AddSessionFile(SessionId, PARAMETERS_FILE_NAME, stream, _CancellationTokenSource.Token);
			}
		}));

		await Task.WhenAll(fileSavingTasks);
	}


	public void Stop()
	{
		// A second Stop after cancellation does nothing, so the session data is deleted and
		// disposed at most once per token source.
		if (_CancellationTokenSource.IsCancellationRequested)
			return;

		// Stop only acts when _Task is set, that is after Start.
		if (_Task == null)
			return;

		_CancellationTokenSource.Cancel();

		// используется Cancellation Token.Wait() в задании _Task. 
		// И если мы сразу запустим _Task.Dispose(), то Wait() не успеет ничего сделать, и может выбросить исключения.
		// например, обращение к уже очищенной памяти tokenSource
		_CancellationTokenSource.Token.WaitHandle.WaitOne();

		// Session data is deleted and the token source disposed after cancellation, so the session
		// cannot be restarted afterwards. The task itself is not disposed: Task.Dispose throws while
		// the build is still running.
		_TaskLogEntries.Clear();

		// очищаем сессию построения
		_ReportBuilderSessionRepository.DeleteSessionData(SessionId, CancellationToken.None);

		// очищаем ресурсы
		Dispose();
	}

	public TechProcessDto GetState()
	{
		return new TechProcessDto
		{
			Id = SessionId,
			StateDescription = _TaskState.GetDisplayName(),
			State = _TaskState,
			LogEntries = _TaskLogEntries
				.Select(Convert)
				.ToList()
		};
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing) // вызов из Dispose()
		{
			_CancellationTokenSource.Dispose();
		}
	}

	Guid ITechProcess.Id => SessionId;

	public const string ESSENTIALS_FILE_NAME = "complect_essentials.dat";
	public const string PARAMETERS_FILE_NAME = "build_parameters.dat";

	public Guid SessionId { get; }
	public DateTime DateStart { get; }

	private readonly ReportBuilderContext _ReportBuilderContext;
	private readonly TechReportBuilderSessionRepository _ReportBuilderSessionRepository;
	private readonly CancellationTokenSource _CancellationTokenSource;
	private Task _Task;
	private TechProcessState _TaskState;
	// The builder's thread adds entries while GetState reads them.
	private ConcurrentQueue<LogEntry> _TaskLogEntries = new();
}
