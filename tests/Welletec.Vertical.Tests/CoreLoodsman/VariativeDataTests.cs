using Welletec.Vertical.Core;
using Welletec.Vertical.Core.Loodsman;

namespace Welletec.Vertical.Tests.CoreLoodsman;

/// <summary>
/// The byte blocks the template manager keeps in the objects' and links' custom data.
/// </summary>
public class VariativeDataTests
{
    [Fact]
    public void ObjectDataComesBackFromItsBlockAndOldShortBlocksStillLoad()
    {
        var data = new TechObjectVariativeData(new TechObjectVariativeDataDto
        {
            TemplatedState = TechObjectTemplatedStates.Changed,
            ExternalChildrenStates = { [31] = TechObjectTemplatedStates.New },
            OriginalObjectKeyAttr = "Деталь-1",
            OriginalObjectId = 17,
            OriginalLinkId = 44,
            VariativeObjects = { new(5, "Деталь-1-В") },
            ExcludedChildrenObjects = { new(5, 45) },
            VariativeObjectsFamilies = { new(5, 900) },
        });

        var read = new TechObjectVariativeData(data.Save()).ToDto();
        Assert.Equal(TechObjectTemplatedStates.Changed, read.TemplatedState);
        Assert.Equal(TechObjectTemplatedStates.New, read.ExternalChildrenStates[31]);
        Assert.Equal(("Деталь-1", 17, 44), (read.OriginalObjectKeyAttr, read.OriginalObjectId, read.OriginalLinkId));
        Assert.Equal(new KeyValuePair<int, string>(5, "Деталь-1-В"), Assert.Single(read.VariativeObjects));
        Assert.Equal(new KeyValuePair<int, int>(5, 45), Assert.Single(read.ExcludedChildrenObjects));
        Assert.Equal(new KeyValuePair<int, int>(5, 900), Assert.Single(read.VariativeObjectsFamilies));

        // An empty block: state, child count, one length byte, original id, two counts, link id,
        // family count.
        var empty = new TechObjectVariativeData().Save();
        Assert.Equal(29, empty.Length);
        // Blocks written before the link id and the families existed end after the excluded list.
        var old = new TechObjectVariativeData(empty[..21]);
        Assert.Equal((-1, 0), (old.OriginalLinkId, old.VariativeObjectsFamilies.Count));
    }

    [Fact]
    public void LinkDataIsOneLittleEndianIntAndMinusOneWhenNotSet()
    {
        var data = new TechObjectsLinkVariativeData(new TechObjectsLinkVariativeDataDto { OriginalLinkId = 258 });

        Assert.Equal(new byte[] { 2, 1, 0, 0 }, data.Save());
        Assert.Equal(258, new TechObjectsLinkVariativeData(data.Save()).ToDto().OriginalLinkId);
        Assert.Equal(-1, new TechObjectsLinkVariativeData(new TechObjectsLinkVariativeData().Save()).OriginalLinkId);
    }
}
