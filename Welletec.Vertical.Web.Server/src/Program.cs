using Serilog;
using Welletec.Vertical.Web.Server.Configuration;
using Welletec.Vertical.Web.Server.Logging;

namespace Welletec.Vertical.Web.Server;

/// <summary>
/// Точка входа сервера.
/// </summary>
public static class Program
{
    /// <summary>
    /// Загружает настройки, проверяет лицензию и только после этого запускает сервер.
    /// </summary>
    public static int Main(string[] args)
    {
        Log.Logger = new LoggerConfiguration().WriteTo.Console(theme: SerilogConsoleThemes.Default).CreateLogger();
        try
        {
            var serverConfig = ServerConfigFactory.Load();

            var status = LicenseManager.Login();
            if (status != Welletec.ProtectStatus.Ok)
            {
                Log.Error("{Error} {Description}", Resources.GettingLicenseError, LicenseManager.GetProtectStatusDescription(status));
                return 1;
            }

            CreateHostBuilder(args, serverConfig).Build().Run();
            return 0;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Сервер остановлен из-за ошибки");
            return 1;
        }
        finally
        {
            LicenseManager.Logout();
            Log.CloseAndFlush();
        }
    }

    /// <summary>
    /// Создаёт построитель сервера; настройки сервера читаются из файла, если не переданы.
    /// </summary>
    public static IHostBuilder CreateHostBuilder(string[] args, IConfiguration? serverConfig = null)
    {
        // Сборка скриптов модели берёт библиотеки из WELLETEC_INSTALL_PATH/Commons (они лежат рядом с сервером)
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH")))
            Environment.SetEnvironmentVariable("WELLETEC_INSTALL_PATH", AppContext.BaseDirectory);

        return Host.CreateDefaultBuilder(args)
            .ConfigureAppConfiguration(builder => builder.AddConfiguration(serverConfig ?? ServerConfigFactory.Load()))
            .UseSerilog()
            .ConfigureWebHostDefaults(builder => builder.UseStartup<Startup>());
    }
}
