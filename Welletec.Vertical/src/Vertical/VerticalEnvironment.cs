/*
 * Computes, once per process in a static constructor, the folders the application uses: this
 * assembly's directory and its Doc subfolder, a Vertical temp folder, and two folders read from
 * environment variables. Failures are logged, not thrown.
 */
using System;
using System.IO;
using System.Reflection;

namespace Welletec.Vertical
{
  public static class VerticalEnvironment
  {
    public static readonly Guid ApplicationId = new Guid("2199e8d6-5567-48e8-ac22-a70830571240");

    static VerticalEnvironment()
    {

      // A null directory name becomes an empty string, making DocumentationPath the relative path
      // Doc.
      var installPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
      InstallPath = installPath;
      DocumentationPath = Path.Combine(installPath, "Doc");

      // Рабочая папка
      TemporaryPath = Path.Combine(Path.GetTempPath(), "Vertical");
      // A failed creation is only logged, and TemporaryPath still holds the path, so the folder
      // may not exist.
      try
      {
        Directory.CreateDirectory(TemporaryPath);
      }
      catch (Exception ex)
      {
        Logger.Current.Warn("Не удалось создать временную папку.", ex.Message);
      }

      // Неизменяемые исходные данные.
      ComplexCommonDataPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);
      if (string.IsNullOrEmpty(ComplexCommonDataPath))
        ComplexCommonDataPath = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
      if (string.IsNullOrEmpty(ComplexCommonDataPath))
        Logger.Current.Error("Переменная окружения WELLETEC_COD_PATH не задана.");

      // Рабочие клиентские библиотеки.
      CommonsPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH", EnvironmentVariableTarget.Machine);
      if (string.IsNullOrEmpty(CommonsPath))
        CommonsPath = Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH");
      if (string.IsNullOrEmpty(CommonsPath))
      {
        Logger.Current.Error("Переменная окружения WELLETEC_INSTALL_PATH не задана.");
        // This early return leaves CommonsPath null or empty; the other properties are already set
        // by then.
        return;
      }
      // For example, "C:\Welletec" becomes "C:\Welletec\Commons", with no framework subfolder.
      CommonsPath = Path.Combine(CommonsPath, "Commons");
    }

    public static string InstallPath { get; }
    public static string DocumentationPath { get; }
    public static string TemporaryPath { get; }
    public static string ComplexCommonDataPath { get; }
    public static string CommonsPath { get; }
  }
}
