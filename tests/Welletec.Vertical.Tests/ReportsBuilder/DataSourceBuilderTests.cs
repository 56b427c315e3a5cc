/*
 * Checks the static helpers of DataSourceBuilder. ParseFilter splits a filter of the form
 * linkType[ids] into an optional link type id and the list of object type ids. MapState turns the
 * templated states kept in object data into the report's template object states.
 */
using Welletec.Reports.Builder;
using Welletec.Vertical.Core;
using Welletec.Vertical.Reports.Builder;

namespace Welletec.Vertical.Tests.ReportsBuilder;

public class DataSourceBuilderTests
{
    [Theory]
    [InlineData("3[10, 20]", 3, new[] { 10, 20 })]
    [InlineData("12[7]", 12, new[] { 7 })]
    [InlineData("[1,2,3]", null, new[] { 1, 2, 3 })]
    public void ParseFilter_ReadsLinkTypeAndObjectTypes(string filter, int? linkTypeId, int[] typesIds)
    {
        // With no number before the bracket the link type comes back null, as for "[1,2,3]"; a
        // space after a comma, as in "3[10, 20]", is accepted.
        var (index, ids) = DataSourceBuilder.ParseFilter(filter);

        Assert.Equal(linkTypeId, index);
        Assert.Equal(typesIds, ids);
    }

    /// <summary>
    /// A non-numeric id, whether inside the brackets or before them, and an empty filter all end in
    /// FormatException rather than a partial result.
    /// </summary>
    [Theory]
    [InlineData("[7, x]")]
    [InlineData("x[1]")]
    [InlineData("")]
    public void ParseFilter_ThrowsOnNonNumericIds(string filter) =>
        Assert.Throws<FormatException>(() => DataSourceBuilder.ParseFilter(filter));

    /// <summary>
    /// None maps to Original and DifferentAndUnchanged to DifferentUnchanged; the other states keep
    /// their names.
    /// </summary>
    [Theory]
    [InlineData(TechObjectTemplatedStates.None, TemplateObjectState.Original)]
    [InlineData(TechObjectTemplatedStates.Added, TemplateObjectState.Added)]
    [InlineData(TechObjectTemplatedStates.Different, TemplateObjectState.Different)]
    [InlineData(TechObjectTemplatedStates.Edited, TemplateObjectState.Edited)]
    [InlineData(TechObjectTemplatedStates.DifferentAndUnchanged, TemplateObjectState.DifferentUnchanged)]
    [InlineData(TechObjectTemplatedStates.Deleted, TemplateObjectState.Deleted)]
    public void MapState_GivesTheReportState(TechObjectTemplatedStates state, TemplateObjectState expected) =>
        Assert.Equal(expected, DataSourceBuilder.MapState(state));
}
