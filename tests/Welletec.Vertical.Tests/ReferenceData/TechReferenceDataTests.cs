/*
 * Checks that the parameterless TechReferenceData constructor loads its shipped files and that
 * ToDto exports them with their values. Also checks that the display name of an enum value
 * resolves through the resource type named on its attribute.
 */
using Welletec.Vertical.ReferenceData;
using Welletec.Vertical.ReferenceData.Enums;

namespace Welletec.Vertical.Tests.ReferenceData;

public class TechReferenceDataTests
{
    [Fact]
    public void LoadsTheShippedFilesAndExportsThem()
    {
        // The parameterless constructor reads the shipped files; ToDto turns what was read into
        // the DTO asserted below.
        var dto = new TechReferenceData().ToDto();

        var h7 = dto.Dimensions.DimensionsList.Single(x => x.Name == "H7");
        Assert.True(h7.IsUsedForLanding);
        // Picks the H7 row whose lower bound Min is 6 and checks its Es value.
        Assert.Equal(0.015, h7.Items.Single(x => x.Min == 6).Es);
        Assert.Equal(9, dto.Threads.EngagementLengths.Single(x => x.Pitch == 1).MaxEngagementLength);
        var mask = dto.Threads.ToleranceMasks.Single(x => x.Kind == ThreadKind.Internal);
        Assert.Equal(("4", "G"), (mask.FirstDegree, mask.FirstDeviation));
        // The characteristics file holds one template whose items are kept.
        Assert.Contains(dto.GeometricalTolerances.ToleranceCharacteristics, x => x.Type == GeometricalCharacteristics.Position && x.IsAdditional == true);
    }

    [Fact]
    public void EngagementLengthGroupsAreNamedByTheirResourceKeys()
    {
        // The display name lives in resources rather than in the enum. The attribute on the Small
        // field names the resource type and key, and the lookup below resolves them.
        var attribute = typeof(ThreadEngagementLengthGroup).GetField(nameof(ThreadEngagementLengthGroup.Small))!
            .GetCustomAttributes(typeof(Welletec.DisplayNameAttribute), false).Cast<Welletec.DisplayNameAttribute>().Single();

        Assert.Equal("Короткие", new System.Resources.ResourceManager(attribute.ResourceType).GetString(attribute.ResourceKey));
    }
}
