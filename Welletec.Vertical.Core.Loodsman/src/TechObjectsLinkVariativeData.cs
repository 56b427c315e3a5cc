using System.Text;

namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Вариативные данные связи: идентификатор связи прототипа, копией которой она является. Хранится
/// в пользовательских данных связи блоком, который пишет Save и читает конструктор byte[].
/// </summary>
internal class TechObjectsLinkVariativeData : ITechObjectsLinkVariativeData
{
    /// <summary>
    /// -1 означает, что оригинальная связь не задана.
    /// </summary>
    public TechObjectsLinkVariativeData()
    {
        OriginalLinkId = -1;
    }

    public TechObjectsLinkVariativeData(TechObjectsLinkVariativeDataDto data)
    {
        OriginalLinkId = data.OriginalLinkId;
    }

    /// <summary>
    /// Блок: OriginalLinkId как Int32 little-endian (как поля TechObjectVariativeData).
    /// </summary>
    public TechObjectsLinkVariativeData(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        using var memoryStream = new MemoryStream(data);
        using var reader = new BinaryReader(memoryStream, Encoding.UTF8);
        OriginalLinkId = reader.ReadInt32();
    }

    public int OriginalLinkId { get; }

    public byte[] Save()
    {
        using var memoryStream = new MemoryStream();
        using var writer = new BinaryWriter(memoryStream, Encoding.UTF8);
        writer.Write(OriginalLinkId);
        writer.Flush();
        return memoryStream.ToArray();
    }

    public TechObjectsLinkVariativeDataDto ToDto() => new() { OriginalLinkId = OriginalLinkId };
}
