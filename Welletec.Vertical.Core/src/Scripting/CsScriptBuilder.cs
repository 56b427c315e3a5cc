/*
 * Turns a system model's object types and numerators into C# source, compiles it as one temporary
 * project, and maps compiler errors back to the script function that caused them. Each model type
 * or numerator becomes a static class. Its methods are user script bodies wrapped in async
 * signatures, and each method opens with a marker block naming the class, the owner and the
 * function. Build writes these classes, an extensions file, assembly info, a project file and
 * copies of the referenced libraries into a new temporary folder. It then loads and builds the
 * project and deletes the folder. When the build fails, ConvertLogEntry reads the marker block
 * before each error offset to find the function, then turns the offset into a line and column
 * counted from that function's body.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Welletec.Scripting;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Utils;

namespace Welletec.Vertical.Core.Scripting
{
    /// <summary>
    /// Строитель проекта системы на языке C#
    /// </summary>
    public static class CsScriptBuilder
    {
        #region Constants...

        /// <summary>
        /// Opening half of the marker pair that BuildScriptClassFunction writes into each method.
        /// ConvertLogEntry searches for this exact text, so the writer and the parser must keep it
        /// identical.
        /// </summary>
        private const string START_DESCRIPTION = "/*Description";

        /// <summary>
        /// Closing half of the marker pair. The body's first character is the one right after this
        /// text and its trailing newline.
        /// </summary>
        private const string END_DESCRIPTION = "Description*/";

        #endregion Constants...

        #region Public methods...

        /// <summary>
        /// Построить проект системы на языке C#
        /// </summary>
        /// <param name="model">Dto-объект, содержащий все свойства модели системы</param>
        /// <returns>Результат билдинга</returns>
        public static ScriptsBuildingResult Build(TechModelDto model)
        {
            var classes = BuildScriptClasses(model);
            return Build(classes);
        }

        /// <summary>
        /// Построить проект системы на языке C#
        /// </summary>
        /// <param name="model">Класс, содержащий все свойства модели системы</param>
        /// <returns>Результат билдинга</returns>
        public static ScriptsBuildingResult Build(ITechModel model)
        {
            // Same as the DTO overload, except that classes come only from ObjectsTypes, so no
            // numerator classes are produced.
            var classes = BuildScriptClasses(model);
            return Build(classes);
        }

        #endregion Public methods...

        #region Private methods...

        /// <summary>
        /// Compiles the given classes and returns either the built assembly or the mapped errors.
        /// Both stay empty when the project build returns null.
        /// </summary>
        private static ScriptsBuildingResult Build(List<CsScriptClass> classes)
        {
            // The "N" format gives 32 hex digits with no dashes. This id makes the folder and the
            // namespace unique for every call, so separate builds never share a directory.
            var result = new ScriptsBuildingResult(Guid.NewGuid().ToString("N"));
            var assemblyName = "Welletec.Vertical.Scripts_" + result.BuildId;
            // The TEMP variable is tried first, with a Temp folder under ApplicationData as the
            // fallback. On Unix both are replaced by Path.GetTempPath().
            var buildDir = Environment.GetEnvironmentVariable("TEMP"); 
            if (string.IsNullOrEmpty(buildDir)) {
                buildDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Temp");
            }
            if (Environment.OSVersion.Platform == PlatformID.Unix) {
                buildDir = Path.GetTempPath();
            }
            var sourcesPath = Path.Combine(buildDir, assemblyName);
            if (!Directory.Exists(sourcesPath)) {
                Directory.CreateDirectory(sourcesPath);
            }
            var files = new ConcurrentBag<string>();
            files.Add("<Compile Include=\"Extensions.cs\" />");
            var extensions = CsSourceCodeTemplates.Extensions;
            // Every template gets the same {Namespace} value, so the extensions and all generated
            // classes share one namespace named after the assembly.
            extensions = extensions.Replace("{Namespace}", assemblyName);
            File.WriteAllText(Path.Combine(sourcesPath, "Extensions.cs"), extensions);
            // Each class writes its own file named after cls.Name, for example type_5.cs. The
            // iterations share no mutable state apart from the concurrent bag.
            Parallel.ForEach(classes, cls => 
            {
                var sb = new StringBuilder();
                foreach (var func in cls.Functions) {
                    // The body already starts with a tab and the async signature, so a method line
                    // reads like "public static \tasync Task<int> Calc(int a)".
                    sb.AppendLine("public static " + func.Body);
                }
                files.Add("<Compile Include=\"" + cls.Name + ".cs\" />");
                var classCode = CsSourceCodeTemplates.Class;
                classCode = classCode.Replace("{Namespace}", assemblyName);
                classCode = classCode.Replace("{ClassName}", cls.Name);
                classCode = classCode.Replace("{ClassMembers}", sb.ToString());
                File.WriteAllText(Path.Combine(sourcesPath, cls.Name + ".cs"), classCode);
            });
            File.WriteAllText(Path.Combine(sourcesPath, "AssemblyInfo.cs"), CsSourceCodeTemplates.ProjectAssemblyInfo);

            var projectContent = CsSourceCodeTemplates.Project;
            // Each project file gets a fresh GUID of its own, separate from the build id.
            projectContent = projectContent.Replace("{ProjectId}", Guid.NewGuid().ToString());
            projectContent = projectContent.Replace("{AssemblyName}", assemblyName);
            var projectPath = Path.Combine(sourcesPath, "ScriptsAssembly.csproj");
            File.WriteAllText(projectPath, projectContent);
            var ipath = VerticalEnvironment.InstallPath;
            var cpath = VerticalEnvironment.CommonsPath;
            // The project's reference libraries are copied next to it. Three come from the net8.0
            // folder under the commons path and two from the install path.
            File.Copy(Path.Combine(cpath, "net8.0", "Welletec.Common.dll"), Path.Combine(sourcesPath, "Welletec.Common.dll"));
            File.Copy(Path.Combine(cpath, "net8.0", "Welletec.Measurements.dll"), Path.Combine(sourcesPath, "Welletec.Measurements.dll"));
            File.Copy(Path.Combine(cpath, "net8.0", "Welletec.ComplexValues.dll"), Path.Combine(sourcesPath, "Welletec.ComplexValues.dll"));
            File.Copy(Path.Combine(ipath, "Welletec.Vertical.dll"), Path.Combine(sourcesPath, "Welletec.Vertical.dll"));
            File.Copy(Path.Combine(ipath, "Welletec.Vertical.Core.dll"), Path.Combine(sourcesPath, "Welletec.Vertical.Core.dll"));
            var project = Project.Load(projectPath);
            var buildResult = project.Build();
            // An Assembly is stored only when Success is exactly true. A null build result skips
            // both branches.
            if (buildResult?.Success == true) {
                result.Assembly = buildResult.Assembly;
            }
            else if (buildResult != null) {
                // Only entries with a level above Warning become errors. Grouping by file name
                // means each source file is read once for all of its errors.
                foreach (var err in buildResult.CompilationLog.Where(entry => entry.Level > MessageLevel.Warning).GroupBy(entry =>  entry.FileName)) {
                    // Log file names are resolved against the build folder. A group whose file is
                    // missing there, such as one with no file name, is dropped.
                    var csFile = Path.Combine(sourcesPath, err.Key);
                    if (File.Exists(csFile)) {
                        var content = File.ReadAllText(csFile);
                        result.Errors.AddRange(err.Select(entry => ConvertLogEntry(entry, content)));
                    }
                }
            }
            // The folder is removed only after the error text has been read, because
            // ConvertLogEntry needs the written source content.
            Directory.Delete(sourcesPath, true);
            return result;
        }

        /// <summary>
        /// The class key, such as "type_5" or "numerator_3", becomes the class name, the file name
        /// and the first marker token.
        /// </summary>
        private static List<CsScriptClass> BuildScriptClasses(TechModelDto model)
        {
            var classes = new List<CsScriptClass>(); 
            foreach (var type in model.Types) {
                var classKey = $"type_{type.Id}";
                var csClass = new CsScriptClass(classKey);
                // A ToString or Verify function with an empty name is skipped, because the
                // CsScriptClassFunction constructor throws on an empty name.
                if (!string.IsNullOrEmpty(type.ToStringFunction.Name)) {
                    var func = BuildScriptClassFunction(type.ToStringFunction, classKey, type.Name);
                    csClass.Functions.Add(func);
                }
                if (!string.IsNullOrEmpty(type.VerifyFunction.Name)) {
                    var func = BuildScriptClassFunction(type.VerifyFunction, classKey, type.Name);
                    csClass.Functions.Add(func);
                }
                if (type.Functions.Count > 0) {
                    foreach (var function in type.Functions) {
                        var func = BuildScriptClassFunction(function, classKey, type.Name);
                        csClass.Functions.Add(func);
                    }
                }
                classes.Add(csClass);
            }
            foreach (var numerator in model.Numerators) {
                var classKey = $"numerator_{numerator.Id}";
                var csClass = new CsScriptClass(classKey);
                // A numerator gets a method only when its body is non-empty, but its class is
                // added either way. A numerator with no body therefore compiles as an empty class.
                if (!string.IsNullOrEmpty(numerator.Function.Body)) {
                    var func = BuildScriptClassFunction(numerator.Function, classKey, numerator.Name);
                    csClass.Functions.Add(func);
                }
                classes.Add(csClass);
            }
            return classes;
        }

        /// <summary>
        /// Unlike the DTO overload, ToString and Verify are always added here. An empty name on
        /// either throws ArgumentNullException from the CsScriptClassFunction constructor.
        /// </summary>
        private static List<CsScriptClass> BuildScriptClasses(ITechModel model)
        {
            var classes = new List<CsScriptClass>();
            foreach (var type in model.ObjectsTypes) {
                var classKey = $"type_{type.Id}";
                var csClass = new CsScriptClass(classKey);
                var func = BuildScriptClassFunction(type.ToStringFunction, classKey, type.Name);
                csClass.Functions.Add(func);
                func = BuildScriptClassFunction(type.VerifyFunction, classKey, type.Name);
                csClass.Functions.Add(func);

                if (type.Functions.Count > 0) {
                    foreach (var function in type.Functions) {
                        func = BuildScriptClassFunction(function, classKey, type.Name);
                        csClass.Functions.Add(func);
                    }
                }
                classes.Add(csClass);
            }
            return classes;
        }

        /// <summary>
        /// Builds the full method text: signature, opening brace, marker block, body and closing
        /// brace. There are three layouts, depending on whether the body and the return type are
        /// empty.
        /// </summary>
        private static CsScriptClassFunction BuildScriptClassFunction(TechScriptFunctionDto script, string className, string ownerName)
        {
            var func = new CsScriptClassFunction(script.Name);
            var description = string.Join(Environment.NewLine, [START_DESCRIPTION, className, ownerName, func.Name, END_DESCRIPTION]) + Environment.NewLine;
            var methodSignature = CreateScriptFunctionSignature(script);
            if (string.IsNullOrEmpty(script.Body)) {
                // An empty body with a return type gets a stub that awaits a default value. The
                // async method then still returns a value of the declared Task<T>.
                if (!string.IsNullOrEmpty(script.ReturnType)) {
                    func.Body = string.Intern(
                            $"\t{methodSignature}{Environment.NewLine}" +
                            $"\t{{{Environment.NewLine}" +
                            $"\t\t{description}" +
                            $"return await Task.FromResult(default({script.ReturnType}));{Environment.NewLine}" +
                            $"\t}}");
                }
                else {
                    // With no body and no return type, the marker follows the opening brace on the
                    // same line, and the method body stays blank apart from whitespace.
                    func.Body = string.Intern(
                            $"\t{methodSignature}{Environment.NewLine}" +
                            $"\t{{" +
                            $"{description}" +
                            $"{Environment.NewLine}\t\t{Environment.NewLine}\t}}");
                }
                return func;
            }
            func.Body = string.Intern(
                    $"\t{methodSignature}{Environment.NewLine}" +
                    $"\t{{{Environment.NewLine}" +
                    $"\t\t{description}" +
                    $"{script.Body}{Environment.NewLine}" +
                    $"\t}}");
            return func;
        }

        /// <summary>
        /// Mirrors the DTO overload. Both must produce the same layout, because ConvertLogEntry
        /// parses the text without knowing which one wrote it.
        /// </summary>
        private static CsScriptClassFunction BuildScriptClassFunction(ITechScriptFunction script, string className, string ownerName)
        {
            var func = new CsScriptClassFunction(script.Name);
            var description = string.Join(Environment.NewLine, [START_DESCRIPTION, className, ownerName, func.Name, END_DESCRIPTION]) + Environment.NewLine;
            var methodSignature = CreateScriptFunctionSignature(script);
            if (string.IsNullOrEmpty(script.Body)) {
                if (!string.IsNullOrEmpty(script.ReturnType)) {
                    func.Body = string.Intern(
                            $"\t{methodSignature}{Environment.NewLine}" +
                            $"\t{{{Environment.NewLine}" +
                            $"\t\t{description}" +
                            $"return await Task.FromResult(default({script.ReturnType}));{Environment.NewLine}" +
                            $"\t}}");
                }
                else {
                    func.Body = string.Intern(
                            $"\t{methodSignature}{Environment.NewLine}" +
                            $"\t{{" +
                            $"{description}" +
                            $"{Environment.NewLine}\t\t{Environment.NewLine}\t}}");
                }
                return func;
            }
            func.Body = string.Intern(
                    $"\t{methodSignature}{Environment.NewLine}" +
                    $"\t{{{Environment.NewLine}" +
                    $"\t\t{description}" +
                    $"{script.Body}{Environment.NewLine}" +
                    $"\t}}");
            return func;
        }

        private static string CreateScriptFunctionSignature(TechScriptFunctionDto script)
        {
            // Example: return type "int" with arguments double x (nullable) and string s gives
            // "async Task<int> Calc(double? x, string s)". An empty return type gives plain
            // "Task".
            var returnTypeName = !string.IsNullOrEmpty(script.ReturnType) ? $"Task<{script.ReturnType}>" : "Task";
            if (script.Arguments.Any()) {
                var argumentsList = string.Join(", ", script.Arguments.Select(item => item.TypeName + (item.IsNullable ? "?" : string.Empty) + " " + item.Name));
                return string.Intern($"async {returnTypeName} {script.Name}({argumentsList})");
            }
            return string.Intern($"async {returnTypeName} {script.Name}()");
        }

        private static string CreateScriptFunctionSignature(ITechScriptFunction script)
        {
            var returnTypeName = !string.IsNullOrEmpty(script.ReturnType) ? $"Task<{script.ReturnType}>" : "Task";
            if (script.Arguments.Any()) {
                var argumentsList = string.Join(", ", script.Arguments.Select(item => item.TypeName + (item.IsNullable ? "?" : string.Empty) + " " + item.Name));
                return string.Intern($"async {returnTypeName} {script.Name}({argumentsList})");
            }
            return string.Intern($"async {returnTypeName} {script.Name}()");
        }

        /// <summary>
        /// Converts a compiler entry, whose offsets are character positions in the whole file, into
        /// a script-relative entry. Empty content throws, and the caller only passes files it has
        /// just read.
        /// </summary>
        private static ScriptCompilationLogEntry ConvertLogEntry(CompilationLogEntry entry, string fileContent)
        {
            if (entry == null) {
                throw new ArgumentNullException(nameof(entry));
            }
            if (string.IsNullOrEmpty(fileContent)) {
                throw new ArgumentNullException(nameof(fileContent));
            }
            var className = string.Empty;
            var ownerName = string.Empty;
            var objectName = string.Empty;
            var functionName = string.Empty;
            var startLine = 0;
            var startColumn = 0;
            var endLine = 0;
            var endColumn = 0;
            var codeFileLen = 0;
            // Ищем описание функции
            var descriptionClose = fileContent.LastIndexOf(END_DESCRIPTION, entry.StartPosition, StringComparison.Ordinal);
            if (descriptionClose >= 0) {
                // Example: with the closing marker starting at offset 200 and "\r\n" newlines, 200
                // + 13 + 2 = 215, the offset of the body's first character.
                codeFileLen = descriptionClose + END_DESCRIPTION.Length + Environment.NewLine.Length;
                // The opening marker is searched for backward from the closing one, so the pair
                // always belongs to the same method.
                var descriptionOpen = fileContent.LastIndexOf(START_DESCRIPTION, descriptionClose, StringComparison.Ordinal);
                if (descriptionOpen >= 0) {
                    descriptionOpen += START_DESCRIPTION.Length; 
                    // The text between the markers is trimmed and split, giving ["type_5", "Pump",
                    // "Calc"] for the example marker.
                    var descriptionTokens = fileContent.Substring(descriptionOpen, descriptionClose - descriptionOpen).Trim().Split([Environment.NewLine], StringSplitOptions.None);
                    
                    if (descriptionTokens.Any()) {
                        // The first written token goes to className, the second to objectName and
                        // the third to functionName.
                        className = descriptionTokens[0];
                    }
                    if (descriptionTokens.Length > 2) {
                        objectName = descriptionTokens[1];
                        functionName = descriptionTokens[2];
                        // A function name that repeats the owner as a prefix is shortened, for
                        // example "Pump_Calc" with owner "Pump" becomes "Calc".
                        if (!string.IsNullOrEmpty(objectName) && functionName.StartsWith(objectName + "_")) {
                            functionName = functionName.Substring(objectName.Length + 1);
                        }
                        // The owner is reported only when it differs from the class token.
                        // Otherwise ownerName stays empty.
                        if (objectName != className) {
                            ownerName = objectName;
                        }
                    }
                }
                var bodyLines = fileContent.Substring(codeFileLen).Split([Environment.NewLine], StringSplitOptions.None);
                ConvertSymbolPosition(entry.StartPosition - codeFileLen, bodyLines, out startLine, out startColumn);
                ConvertSymbolPosition(entry.EndPosition - codeFileLen, bodyLines, out endLine, out endColumn);
            }
            // Если так и не нашли, то далее ищем первую найденную функцию в файле
            if (string.IsNullOrEmpty(className)) {
                // Fallback: the function name becomes the source text covered by the error span,
                // and every line and column value stays 0.
                functionName = fileContent.Substring(entry.StartPosition, entry.EndPosition - entry.StartPosition);
                // Here the first marker in the file is used, not the one nearest the error. Only
                // the class and the owner are taken from it.
                var dsIdx = fileContent.IndexOf(START_DESCRIPTION);
                if (dsIdx >= 0) {
                    dsIdx += START_DESCRIPTION.Length;
                    var descriptionTokens = fileContent.Substring(dsIdx, fileContent.IndexOf(END_DESCRIPTION) - dsIdx).Trim().Split([Environment.NewLine], StringSplitOptions.None); 
                    if (descriptionTokens.Any()) {
                        className = descriptionTokens[0];
                    }
                    if (descriptionTokens.Length > 2) {
                        objectName = descriptionTokens[1];
                        if (objectName != className) {
                            ownerName = objectName;
                        }
                    }
                }
            }  
            return new ScriptCompilationLogEntry(entry.Code, className, ownerName, functionName, startLine, startColumn, endLine, endColumn, entry.Message);
        }

        private static void ConvertSymbolPosition(int position, string[] lines, out int lineNumber, out int columnNumber)
        {
            lineNumber = 0;
            columnNumber = position;
            foreach (var line in lines) {
                // A column equal to the line length stays on that line.
                if (line.Length >= columnNumber) {
                    break;
                }
                columnNumber -= line.Length + Environment.NewLine.Length;
                lineNumber++;
            }
        }

        #endregion Private methods...
    }

    /// <summary>
    /// One generated static class. Name is used both as the C# class name and as the file name, so
    /// it must be non-empty.
    /// </summary>
    internal class CsScriptClass
    {
        public CsScriptClass(string name)
        {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException(nameof(name));
            }
            Name = name;
            // Starts with an empty list. Functions can be added to, but the list itself cannot be
            // replaced from outside.
            Functions = [];
        }

        public string Name { get; set; }

        public List<CsScriptClassFunction> Functions { get; private set; }
    }

    /// <summary>
    /// One generated method. Name comes from the script function, and Body holds the complete
    /// method text without the "public static" prefix.
    /// </summary>
    internal class CsScriptClassFunction
    {
        public string Name { get; private set; }

        public string Body { get; set; } 

        public CsScriptClassFunction(string name)
        {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException(nameof(name));
            }
            Name = name;
            // Body starts empty and is filled in by BuildScriptClassFunction.
            Body = string.Empty;
        }
    }    
}
