/*
 * Keeps report-builder files per session, in a folder named by the session GUID in its 32-digit
 * "n" form under the Documentation folder of VerticalEnvironment.TemporaryPath. Files are added
 * from streams or saved from a report Document as .vrp and .pdf. They are then listed, read,
 * zipped and deleted per session, while DeleteOutdatedData removes every session older than a day.
 * Each method taking a file or archive name passes it through ResolveSessionFilePath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Reports;
using Welletec.Vertical;

namespace Welletec.Vertical.Web.Server;

internal class TechReportBuilderSessionRepository
{
	private static readonly string _RepositoryRootPath = Path.Combine(VerticalEnvironment.TemporaryPath, "Documentation");


	/// <summary>
	/// Creates the root and session folders as needed and overwrites a file of the same name; the
	/// caller's stream is closed after copying. The session folder is created only after the name
	/// passes the check, so a rejected name leaves no empty session folder.
	/// </summary>
	public async Task AddSessionFile(Guid sessionId, string name, Stream stream, CancellationToken cancellationToken)
	{
		if (!Directory.Exists(_RepositoryRootPath))
		{
			Directory.CreateDirectory(_RepositoryRootPath);
		}
		string sessionPath = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
		string filePath = ResolveSessionFilePath(sessionPath, name);
		if (filePath == null)
		{
			throw new ArgumentException("The file name must refer to a file inside the session folder.", "name");
		}
		Directory.CreateDirectory(sessionPath);
		using FileStream destination = new FileStream(filePath, FileMode.Create);
		await stream.CopyToAsync(destination);
		stream.Close();
	}

	/// <summary>
	/// Requires an existing session. The .vrp and .pdf files are written in parallel, each under
	/// the first free name: Report.vrp, then Report_2.vrp, and so on.
	/// </summary>
	public async Task AddSessionReportDocument(Guid sessionId, Document report, CancellationToken cancellationToken)
	{
		string directoryPath = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
		if (!Directory.Exists(directoryPath))
		{
			throw new NotFoundException(Resources.BuildReportSessionNotFound);
		}
		await Task.WhenAll(Task.Run(delegate
		{
			string path = Path.Combine(directoryPath, report.Description.Name + ".vrp");
			int index = 2;
			while (File.Exists(path))
			{
				path = Path.Combine(directoryPath, $"{report.Description.Name}_{index++}.vrp");
			}
			using FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete);
			report.Save(fileStream);
		}, cancellationToken), Task.Run(delegate
		{
			string pdfPath = Path.Combine(directoryPath, report.Description.Name + ".pdf");
			int index = 2;
			while (File.Exists(pdfPath))
			{
				pdfPath = Path.Combine(directoryPath, $"{report.Description.Name}_{index++}.pdf");
			}
			using FileStream pdfStream = File.Open(pdfPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete);
			report.ToPdf(pdfStream);
		}, cancellationToken));
	}

	/// <summary>
	/// A missing session folder is not an error.
	/// </summary>
	public async Task DeleteSessionData(Guid sessionId, CancellationToken cancellationToken)
	{
		await Task.Run(delegate
		{
			string path = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
			if (Directory.Exists(path))
			{
				Directory.Delete(path, recursive: true);
			}
		});
	}

	/// <summary>
	/// Returns bare file names from the top level of the session folder, or an empty list for an
	/// unknown session.
	/// </summary>
	public async Task<IReadOnlyList<string>> GetSessionDataById(Guid sessionId, CancellationToken cancellationToken)
	{
		string path = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
		if (Directory.Exists(path))
		{
			return (from item in Directory.GetFiles(path)
				select Path.GetFileName(item)).ToList();
		}
		return new List<string>();
	}

	/// <summary>
	/// Returns null for a name outside the session folder or a missing file; otherwise returns the
	/// whole file loaded into memory. FileShare.ReadWrite lets the read proceed while the file is
	/// open for writing elsewhere.
	/// </summary>
	public async Task<byte[]> GetSessionFile(Guid sessionId, string fileName, CancellationToken cancellationToken)
	{
		string path = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
		string filePath = ResolveSessionFilePath(path, fileName);
		if (filePath == null || !File.Exists(filePath))
		{
			return null;
		}
		FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		if (fileStream == null)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream();
		await fileStream.CopyToAsync(memoryStream);
		byte[] result = memoryStream.ToArray();
		memoryStream.Close();
		fileStream.Close();
		return result;
	}

	/// <summary>
	/// Unlike GetSessionFile, this throws NotFoundException instead of returning null. The caller
	/// must dispose the returned stream.
	/// </summary>
	public Stream OpenSessionFile(Guid sessionId, string name)
	{
		string path = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
		string filePath = ResolveSessionFilePath(path, name);
		if (filePath == null || !File.Exists(filePath))
		{
			throw new NotFoundException(string.Format(Resources.BuildReport_File_NotFound, name));
		}
		return File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
	}

	/// <summary>
	/// Returns the full path of name inside sessionPath, or null if it resolves anywhere else. With
	/// base /tmp/Documentation/abc, "../x" becomes /tmp/Documentation/x and is rejected. The
	/// appended separator also rejects a sibling such as /tmp/Documentation/abc2, and a name that
	/// resolves to the folder itself.
	/// </summary>
	private static string ResolveSessionFilePath(string sessionPath, string name)
	{
		string basePath = Path.GetFullPath(sessionPath);
		string fullPath = Path.GetFullPath(Path.Combine(basePath, name));
		string prefix = Path.EndsInDirectorySeparator(basePath) ? basePath : basePath + Path.DirectorySeparatorChar;
		return fullPath.StartsWith(prefix, StringComparison.Ordinal) ? fullPath : null;
	}

	/// <summary>
	/// Compares each session folder's local creation time with now minus one day: a folder created
	/// 25 hours ago is deleted, and one created 23 hours ago is kept. The root folder is left in
	/// place.
	/// </summary>
	public async Task DeleteOutdatedData(CancellationToken cancellationToken)
	{
		await Task.Run(delegate
		{
			if (Directory.Exists(_RepositoryRootPath))
			{
				string[] directories = Directory.GetDirectories(_RepositoryRootPath);
				if (directories.Length >= 1)
				{
					for (int i = 0; i < directories.Length; i++)
					{
						string directory = directories[i];
						if (Directory.GetCreationTime(directory) < DateTime.Now.AddDays(-1.0))
						{
							Directory.Delete(directory, recursive: true);
						}
					}
				}
			}
		});
	}

	public async Task CreateSessionFilesArchive(Guid sessionId, string archiveName, string[] reportsNames, CancellationToken cancellationToken)
	{
		string directoryPath = Path.Combine(_RepositoryRootPath, sessionId.ToString("n"));
		if (!Directory.Exists(directoryPath))
		{
			throw new NotFoundException(Resources.BuildReportSessionNotFound);
		}
		string path = ResolveSessionFilePath(directoryPath, archiveName);
		if (path == null)
		{
			throw new ArgumentException("The archive name must refer to a file inside the session folder.", "archiveName");
		}
		// An existing archive is kept as is, even if reportsNames differ from the names it was
		// built with, and the checks on the report list are skipped.
		if (File.Exists(path))
		{
			return;
		}
		if (reportsNames == null || !reportsNames.Any())
		{
			throw new ArgumentException(Resources.ReportsListIsEmpty, "reportsNames");
		}
		string missingReportName = reportsNames.FirstOrDefault(delegate(string reportName)
		{
			string reportPath = ResolveSessionFilePath(directoryPath, reportName);
			return reportPath == null || !File.Exists(reportPath);
		});
		if (!string.IsNullOrEmpty(missingReportName))
		{
			throw new FileNotFoundException(string.Format(Resources.BuildReport_File_NotFound, missingReportName));
		}
		// Any failure while writing deletes the partial archive and rethrows. The zip is declared
		// after the file stream, so it is disposed first and finishes writing before the file
		// stream closes. Entries are named exactly as given in reportsNames.
		try
		{
			await using FileStream zipStream = File.Open(path, FileMode.Create);
			using ZipArchive zip = new ZipArchive(zipStream, ZipArchiveMode.Create, leaveOpen: true);
			foreach (string reportName in reportsNames)
			{
				ZipArchiveEntry entry = zip.CreateEntry(reportName);
				Stream entryStream = entry.Open();
				await using FileStream reportStream = File.Open(ResolveSessionFilePath(directoryPath, reportName), FileMode.Open, FileAccess.ReadWrite);
				await reportStream.CopyToAsync(entryStream, cancellationToken);
				entryStream.Close();
			}
		}
		catch
		{
			File.Delete(path);
			throw;
		}
	}
}
