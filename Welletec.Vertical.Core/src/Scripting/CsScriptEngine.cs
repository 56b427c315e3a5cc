/*
 * Loads a compiled script assembly from raw bytes and runs its public static methods as
 * asynchronous scripts. The constructor sets the loaded assembly and a namespace derived from its
 * name; Invoke then maps each script's owner to a class in that namespace, looks up a method by
 * the script's name, calls it and awaits the returned task. Every lookup or call failure is logged
 * and rethrown as ScriptExecutionException. Validate separately compares the Welletec assemblies
 * the script assembly references with the versions loaded in the current domain.
 */
using System.Reflection;
using Welletec.Extensions;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.Scripting
{
    /// <summary>
    /// Механизм выполнения скриптов.
    /// </summary>
    public class CsScriptEngine : ITechScriptEngine
    {
        /// <summary>
        /// Сборка со скриптами.
        /// </summary>
        private readonly Assembly _Assembly;

        /// <summary>
        /// Название пространства имен.
        /// </summary>
        private readonly string _Namespace;

        #region Конструкторы

        /// <summary>
        /// Конструктор механизма выполнения скриптов.
        /// </summary>
        /// <param name="assembly">Сборка со скриптами.</param>
        public CsScriptEngine(byte[] assembly)
        {
            // This check sits outside the try block, so an empty array surfaces as
            // ArgumentException rather than being wrapped in InvalidOperationException.
            if (assembly.Length == 0)
                throw new ArgumentException("Значение assembly не задано.");

            try
            {
                // AssemblyName.GetAssemblyName accepts only a file path, so the bytes are written
                // to a uniquely named temporary file just to read the full name, and the file is
                // deleted right after.
                Directory.CreateDirectory(VerticalEnvironment.TemporaryPath);
                var assemblyPath = Path.Combine(VerticalEnvironment.TemporaryPath, Guid.NewGuid().ToString() + "_Scripts.dll");
                using var fileWriter = new FileStream(assemblyPath, FileMode.Create, FileAccess.Write);
                fileWriter.Write(assembly, 0, assembly.Length);
                fileWriter.Close();
                var assemblyName = AssemblyName.GetAssemblyName(assemblyPath).FullName;
                File.Delete(assemblyPath);

                // Assembly.Load(byte[]) would load a fresh copy on each call, so an assembly with
                // the same full name that is already in the domain is reused; its types then stay
                // the same ones other code already holds.
                var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == assemblyName);
                if (loadedAssembly == null)
                    _Assembly = Assembly.Load(assembly);
                else
                    _Assembly = loadedAssembly;

                // GetName().Name can be null or empty, and the namespace cannot be built without
                // it.
                var name = _Assembly.GetName().Name;
                if (string.IsNullOrEmpty(name))
                    throw new InvalidOperationException("Не удалось определить наименование сборки со скриптами.");

                // Everything after the first underscore, the build id the builder put into the
                // assembly name, becomes the namespace suffix; with no underscore IndexOf returns -1
                // and the whole name is used.
                var buildId = name.Substring(name.IndexOf('_') + 1);
                // For an assembly named "Scripts_abc123" the namespace becomes
                // "Welletec.Vertical.Scripts_abc123".
                _Namespace = $"Welletec.Vertical.Scripts_{buildId}";
            }
            catch (Exception ex)
            {
                // Any failure in the steps above, including the missing-name error, is logged and
                // rethrown with the original exception kept as the inner one.
                Logger.Current.Error("Не удалось загрузить сборку со скриптами.", ex.GetMessage());
                throw new InvalidOperationException("Не удалось загрузить сборку со скриптами.", ex);
            }
        }

        #endregion Конструкторы

        #region Методы

        /// <summary>
        /// Выполнить скрипт.
        /// </summary>
        /// <param name="script">Функция.</param>
        /// <param name="args">Аргументы.</param>
        /// <returns>Результат выполнения записи.</returns>
        public async Task<object> Invoke(ITechScriptFunction script, params object[] args)
        {
            // The null check and the lookups also run inside the task, so their exceptions reach
            // the caller only when the returned task is awaited.
            return await Task.Run(async () =>
            {
                if (script == null)
                    throw new ArgumentNullException(nameof(script));

                // An owner of none of the listed kinds leaves the name empty, so the lookup uses
                // the namespace followed by a bare dot. An attribute of an object type with Id 5
                // maps to the same class "type_5" as the type itself.
                string? className = string.Empty;
                if (script.Owner is ITechModel)
                    className = "Globals";
                else if (script.Owner is ITechObjectType objectType)
                    className = $"type_{objectType.Id}";
                else if (script.Owner is ITechObjectTypeAttribute objectTypeAttribute)
                    className = $"type_{objectTypeAttribute.ObjectType.Id}";
                else if (script.Owner is ITechObjectsTypesLinkAttribute objectsTypesLinkAttribute)
                    className = $"objectsLink_{objectsTypesLinkAttribute.ObjectsTypesLink.ObjectType1.Id}_{objectsTypesLinkAttribute.ObjectsTypesLink.ObjectType2.Id}_{objectsTypesLinkAttribute.ObjectsTypesLink.LinkType.Id}";
                else if (script.Owner is ITechNumerator numerator)
                    className = $"numerator_{numerator.Id}";

                var classType = $"{_Namespace}.{className}";
                var type = _Assembly.GetType(classType);
                if (type == null)
                {
                    var details = string.Format(Resources.Class_NotFoundInScriptsLibrary, className);
                    Logger.Current.Debug($"Скрипт {className}.{script.Name} не выполнен.", details);
                    throw new ScriptExecutionException(details);
                }

                // Only public static methods are found; instance or non-public methods with that
                // name count as missing.
                var method = type.GetMethod(script.Name, BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public);
                if (method == null)
                {
                    var details = string.Format(Resources.Method_NotFoundInScriptsLibrary, className + "." + script.Name);
                    Logger.Current.Debug($"Скрипт {className}.{script.Name} не выполнен.", details);
                    throw new ScriptExecutionException(string.Format(Resources.Method_NotFoundInScriptsLibrary, className + "." + script.Name));
                }
                try
                {
                    // An empty ReturnType means the method returns a plain Task, so the result is
                    // null. Otherwise the returned Task<T> is awaited through dynamic to get its
                    // value.
                    if (string.IsNullOrEmpty(script.ReturnType))
                    {
                        await (Task)method.Invoke(null, args);
                        return null;
                    }

                    dynamic result = method.Invoke(null, args);
                    return await result;
                }
                catch (TargetInvocationException tex)
                {
                    // Synchronous exceptions thrown by the method arrive wrapped by reflection, so
                    // the inner one is passed on as the cause.
                    if (tex.InnerException != null)
                    {
                        Logger.Current.Debug($"Скрипт {className}.{script.Name} не выполнен.", tex.InnerException.Message);
                        throw new ScriptExecutionException(string.Format(Resources.FailedToInvokeMethod_FromScriptsLibrary, className + "." + script.Name), tex.InnerException);
                    }

                    Logger.Current.Debug($"Скрипт {className}.{script.Name} не выполнен.", tex.Message);
                    throw new ScriptExecutionException(string.Format(Resources.FailedToInvokeMethod_FromScriptsLibrary, className + "." + script.Name), tex);
                }
                catch (Exception ex)
                {
                    // Exceptions thrown after the script's first await come out of the awaited
                    // task unwrapped and are handled here.
                    Logger.Current.Debug($"Скрипт {className}.{script.Name} не выполнен.", ex.Message);
                    throw new ScriptExecutionException(string.Format(Resources.FailedToInvokeMethod_FromScriptsLibrary, className + "." + script.Name), ex);
                }
            });
        }

        /// <summary>
        /// Проверка актуальности сборок.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        internal bool Validate()
        {
            // Only assemblies whose names start with "Welletec" are compared; other dependencies
            // are not checked.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Select(item => item.GetName()).Where(item => item.Name != null && item.Name.StartsWith("Welletec")).ToList();
            // Only assemblies whose names start with "Welletec" are compared.
            foreach (var requiredAssembly in _Assembly.GetReferencedAssemblies().Where(item => item.Name != null && item.Name.StartsWith("Welletec")))
            {
                var loadedAssembly = assemblies.Find(item => item.Name == requiredAssembly.Name);
                if (loadedAssembly == null) //Если сборка ещё не загружена - грузим ее, чтобы узнать версию.
                {
                    try
                    {
                        // Loading it is the only way to learn which version the runtime would
                        // actually resolve.
                        loadedAssembly = Assembly.Load(requiredAssembly).GetName();
                    }
                    catch (Exception) //Если не удалось загрузить сборку - она не найдена.
                    {
                        return false;
                    }
                }
                if (loadedAssembly.Version > requiredAssembly.Version)
                    return false;
            }
            // Reached only when every referenced Welletec assembly was found and none was newer
            // than required.
            return true;
        }

        #endregion Методы
    }
}
