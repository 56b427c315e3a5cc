using Welletec.Common.Web;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Profiles;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Welletec.Vertical.Web.Administration;

/// <summary>
/// Both writers replace every child of the node with one child per JSON object. Scalar fields are
/// stored as parameters, and nested arrays are stored as JSON text.
/// </summary>
internal static class ProfileNodeExtensions
{
    /// <summary>
    /// Записывает коллекцию JSON-объектов с модельными моделями представления в дочерние узлы указанного узла профиля.
    /// Каждый узел соответствует одному объекту коллекции и содержит свойства с именами модели, идентификатором, названием,
    /// описанием, признаком системной модели, признаком видимости, а также массив конфигураций элементов модели.
    /// Перед добавлением очищает существующие дочерние узлы.
    /// </summary>
    /// <param name="node">Узел профиля, в который будет записана коллекция объектов с модельными моделями представления.
    /// Должен быть из профилей пользователя, т.к. клиенты ограничены в правах на запись в профиль глобальных настроек.</param>
    /// <param name="models">Коллекция объектов с моделями представления.</param>
    /// <param name="cancellationToken">Маркер отмены асинхронной операции.</param>
    /// <returns>Задача, представляющая асинхронную операцию записи.</returns>
    public static async Task WritePresentationModelsJsonAsync(this ProfileNode node, JsonArray models, CancellationToken cancellationToken)
    {
        // Old children are removed before anything is written. If writing fails or is cancelled
        // partway, the node keeps only the models written so far.
        await node.ChildNodes.ClearAsync(cancellationToken);

        foreach (JsonNode? item in models)
        {
            // Null, scalar or array entries are skipped silently and produce no child node.
            if (item is not JsonObject modelJson)
            {
                continue;
            }

            // A missing or null name gives a child with an empty name. A non-string value makes
            // GetValue throw and stops the write.
            string name = modelJson["name"]?.GetValue<string>() ?? string.Empty;
            ProfileNode modelNode = await node.ChildNodes.AddAsync(name, cancellationToken);

            await AddParameterToNodeAsync(modelNode, "Id",
                modelJson["id"]?.GetValue<string>() ?? string.Empty,
                ProfileParameterValueType.String, cancellationToken);
            await AddParameterToNodeAsync(modelNode, "DisplayName",
                modelJson["displayName"]?.GetValue<string>() ?? string.Empty,
                ProfileParameterValueType.String, cancellationToken);
            await AddParameterToNodeAsync(modelNode, "Description",
                modelJson["description"]?.GetValue<string>() ?? string.Empty,
                ProfileParameterValueType.String, cancellationToken);
            // The ?? operator binds tighter than ?:, so a missing flag gives "0" and true gives
            // "1".
            await AddParameterToNodeAsync(modelNode, "IsSystem",
                modelJson["isSystem"]?.GetValue<bool>() ?? false ? "1" : "0",
                ProfileParameterValueType.Integer, cancellationToken);
            await AddParameterToNodeAsync(modelNode, "IsVisible",
                modelJson["isVisible"]?.GetValue<bool>() ?? false ? "1" : "0",
                ProfileParameterValueType.Integer, cancellationToken);
            // Items are kept as raw JSON text. A missing or null value is stored as "[]".
            string itemsJson = modelJson["items"]?.ToJsonString() ?? "[]";
            await AddParameterToNodeAsync(modelNode, "Items",
                itemsJson,
                ProfileParameterValueType.String, cancellationToken);
        }
    }

    /// <summary>
    /// Записывает коллекцию JSON-объектов с конфигурациями дерева в дочерние узлы указанного узла профиля.
    /// Каждый узел соответствует одному объекту коллекции и содержит свойства с идентификатором, именем, отображаемым именем,
    /// колонками и разрешениями. Перед добавлением очищает существующие дочерние узлы.
    /// </summary>
    /// <param name="node">Узел профиля, в который будет записана коллекция.
    /// Должен быть из профилей пользователя, т.к. клиенты ограничены в правах на запись в профиль глобальных настроек.</param>
    /// <param name="configurations">Коллекция объектов с конфигурациями дерева.</param>
    /// <param name="cancellationToken">Маркер отмены асинхронной операции.</param>
    /// <returns>Задача, представляющая асинхронную операцию записи.</returns>
    public static async Task WriteTreeConfigurationsJsonAsync(this ProfileNode node, JsonArray configurations, CancellationToken cancellationToken)
    {
        await node.ChildNodes.ClearAsync(cancellationToken);

        foreach (JsonNode? item in configurations)
        {
            if (item is not JsonObject configJson)
            {
                continue;
            }

            string name = configJson["name"]?.GetValue<string>() ?? string.Empty;
            ProfileNode configNode = await node.ChildNodes.AddAsync(name, cancellationToken);

            await AddParameterToNodeAsync(configNode, "Id",
                configJson["id"]?.GetValue<string>() ?? string.Empty,
                ProfileParameterValueType.String, cancellationToken);
            // The name is written twice: as the child node name and as a parameter.
            await AddParameterToNodeAsync(configNode, "Name",
                name,
                ProfileParameterValueType.String, cancellationToken);
            await AddParameterToNodeAsync(configNode, "DisplayName",
                configJson["displayName"]?.GetValue<string>() ?? string.Empty,
                ProfileParameterValueType.String, cancellationToken);

            // Columns and permissions are stored as raw JSON text, as "[]" and "{}" when missing or
            // null.
            string columnsJson = configJson["columns"]?.ToJsonString() ?? "[]";
            await AddParameterToNodeAsync(configNode, "Columns",
                columnsJson,
                ProfileParameterValueType.String, cancellationToken);

            string permissionsJson = configJson["permissions"]?.ToJsonString() ?? "{}";
            await AddParameterToNodeAsync(configNode, "Permissions",
                permissionsJson,
                ProfileParameterValueType.String, cancellationToken);
        }
    }

    /// <summary>
    /// Adds a parameter without checking for an existing one. The children are new after the clear,
    /// so no name repeats within a run.
    /// </summary>
    private static async Task AddParameterToNodeAsync(ProfileNode node, string name, string value, ProfileParameterValueType type, CancellationToken cancellationToken)
    {
        ProfileParameterDto parameter = new ProfileParameterDto
        {
            Name = name,
            Value = value,
            ValueType = type
        };

        await node.Parameters.AddAsync(parameter, cancellationToken);
    }
}
