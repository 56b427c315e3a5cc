using System.Text;
using System.Text.Json;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Пользовательские данные хранятся так же, как вариативные данные шаблонов: словарь Guid → байты
/// в спец. информации (потребитель "Вертикаль") по типу и ключевому атрибуту, общей для всех
/// версий объекта. Пользовательские данные модели берутся из модели.
/// </summary>
internal class TechCustomDataManager : ITechCustomDataManager
{
    private const string CONSUMER = "Вертикаль";

    private readonly TechDataRepository _Repository;

    public TechCustomDataManager(TechDataRepository repository)
    {
        _Repository = repository;
    }

    /// <summary>
    /// Неизвестный объект или объект без сохранённых данных даёт пустой словарь.
    /// </summary>
    public async Task<Dictionary<Guid, byte[]>> GetObjectVersionCustomDataDictionary(int id, CancellationToken cancellationToken)
    {
        var obj = (await _Repository.LoodsmanClient.ObjectInfo.GetPropObjectsAsync(id.ToString(), 0, cancellationToken))?.FirstOrDefault();
        return obj is null ? [] : await GetCustomDataDictionary(obj.IdType, obj.Product, cancellationToken);
    }

    public async Task SetObjectVersionCustomData(ITechObject obj, Guid guid, byte[] data, CancellationToken cancellationToken)
    {
        await SetCustomData(obj.Type.ExternalId, obj.Name, guid, data, cancellationToken);
    }

    /// <summary>
    /// Данные модели хранятся как JSON в UTF-8; отсутствующая запись даёт KeyNotFoundException.
    /// </summary>
    public Task<T> GetModelCustomDataDictionary<T>(Guid guid, CancellationToken cancellationToken)
    {
        return Task.FromResult(JsonSerializer.Deserialize<T>(_Repository.Model.CustomData[guid])!);
    }

    /// <summary>
    /// Словарь пользовательских данных по идентификатору типа (в PDM) и ключевому атрибуту.
    /// </summary>
    public async Task<Dictionary<Guid, byte[]>> GetCustomDataDictionary(int typeId, string keyAttribute, CancellationToken cancellationToken)
    {
        var specsInfo = await _Repository.LoodsmanClient.ObjectInfo.GetSpecInfoForMainByTypeIdAndKeyAttrAsync(new GetSpecInfoForMainByTypeIdAndKeyAttrInputDto
        {
            Consumer = CONSUMER,
            Mains = [new TypeIdAndKeyAttribute { IdType = typeId, KeyAttribute = keyAttribute }]
        }, cancellationToken);
        var specInfo = specsInfo?.FirstOrDefault(item => item.TypeId == typeId && item.KeyAttribute == keyAttribute)?.SpecInfo;
        if (string.IsNullOrEmpty(specInfo))
        {
            return [];
        }

        // Base64 от JSON в UTF-8, в котором значения словаря записаны как Base64.
        return JsonSerializer.Deserialize<Dictionary<Guid, byte[]>>(Encoding.UTF8.GetString(Convert.FromBase64String(specInfo))) ?? [];
    }

    /// <summary>
    /// Записи с другими Guid сохраняются без изменений, заменяется только запись guid.
    /// </summary>
    public async Task SetCustomData(int typeId, string keyAttribute, Guid guid, byte[] data, CancellationToken cancellationToken)
    {
        var dictionary = await GetCustomDataDictionary(typeId, keyAttribute, cancellationToken);
        dictionary[guid] = data;

        await _Repository.LoodsmanClient.EditObject.SetMainSpecInfoByTypeIdAndKeyAttrAsync(new SetMainSpecInfoByTypeIdAndKeyAttrInputDto
        {
            Consumer = CONSUMER,
            TypeId = typeId,
            KeyAttr = keyAttribute,
            SpecInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(dictionary)))
        }, cancellationToken);
    }

    Task<Dictionary<Guid, byte[]>> ITechCustomDataManager.GetObjectVersionCustomDataDictionaries(int id, CancellationToken cancellationToken) =>
        GetObjectVersionCustomDataDictionary(id, cancellationToken);
}
