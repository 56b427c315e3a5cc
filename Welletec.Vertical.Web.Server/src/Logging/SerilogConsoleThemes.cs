using System;
using System.Collections.Generic;
using Serilog.Sinks.SystemConsole.Themes;

namespace Welletec.Vertical.Web.Server.Logging
{
    /// <summary>
    /// Наборы тем оформления для консоли (Для Serilog.Sinks.Console&lt;=4.0.1).
    /// </summary> 
    public static class SerilogConsoleThemes
    {
        /// <summary>
        /// Тема оформления на все случаи жизни.
        /// </summary> 
        /// <remarks>
        /// Основа темы позаимствована из See See https://github.com/serilog/serilog-sinks-console/issues/59.
        /// </remarks>
        public static readonly SystemConsoleTheme Default = new SystemConsoleTheme(
            new Dictionary<ConsoleThemeStyle, SystemConsoleThemeStyle>
            {
                {ConsoleThemeStyle.LevelFatal, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Red}},
                {ConsoleThemeStyle.LevelError, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Red}},
                {ConsoleThemeStyle.LevelDebug, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.DarkCyan}},
                {ConsoleThemeStyle.LevelWarning, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Yellow}},
                {ConsoleThemeStyle.LevelVerbose, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Gray}},
                {ConsoleThemeStyle.LevelInformation, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Blue}},
                {ConsoleThemeStyle.Name, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Gray}},
                {ConsoleThemeStyle.String, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.DarkGreen}},
                {ConsoleThemeStyle.Number, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Red}},
                {ConsoleThemeStyle.Boolean, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Blue}},
                {ConsoleThemeStyle.SecondaryText, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Gray}},
                {ConsoleThemeStyle.Null, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Red}},
                {ConsoleThemeStyle.Scalar, new SystemConsoleThemeStyle() {Foreground = ConsoleColor.Gray}}
            }
        );
    }
}
