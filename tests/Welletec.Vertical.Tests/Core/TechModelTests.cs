/*
 * Builds one small technological model as a DTO and runs it through the whole pipeline.
 * CsScriptBuilder compiles its scripts, TechModelBinarySerializer stores and restores it, and
 * TechModelFactory.Load turns it into linked model objects whose lookups, constants and script
 * functions are then checked. Further tests cover parsing of tree filter texts, the
 * IntegrityCorruptedException Load raises for each kind of dangling reference, and where compile
 * errors are reported. CreateModel is the shared input, and each test builds a fresh copy, so
 * changes made in one test never reach another.
 */
using System.Runtime.CompilerServices;
using Welletec.ComplexValues;
using Welletec.Vertical.Core;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.Implementations;
using Welletec.Vertical.Core.Scripting;

namespace Welletec.Vertical.Tests.Core;

public class TechModelTests
{
    /// <summary>
    /// CsScriptBuilder takes Welletec.Common, Measurements and ComplexValues from
    /// &lt;WELLETEC_INSTALL_PATH&gt;/Commons/net8.0, where the build of Welletec.Vertical.Core puts them in
    /// the output. The variable must be set before VerticalEnvironment is first used.
    /// </summary>
    [ModuleInitializer]
    internal static void DefaultInstallPath()
    {
        // Sets the path only when none is set, so it has no effect if another initializer in the
        // test assembly already set it.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WELLETEC_INSTALL_PATH")))
            Environment.SetEnvironmentVariable("WELLETEC_INSTALL_PATH", AppContext.BaseDirectory);
    }

    /// <summary>
    /// A type "Detail" (id 1) with the attribute "Mass" (id 10), a link type (id 20) from Detail to
    /// Detail carrying the same attribute, a marker, a state, a filter, a constant, a numerator and
    /// the function Sum(a, b).
    /// </summary>
    private static TechModelDto CreateModel(string sumBody = "return a + b;")
    {
        // Each item gets its own id (1 type, 2 function, 5 types link, 6 type state, 7 filter, 8
        // numerator, 10 attribute, 20 link, 30 marker, 40 state), so each id names one item only;
        // the rejection test changes them to values such as 11 or 41 that name none.
        var model = new TechModelDto();
        model.Attributes.Add(new TechAttributeTypeDto { Id = 10, Name = "Mass", ValueType = ComplexValueType.Double });
        model.Markers.Add(new TechMarkerTypeDto { Id = 30, Name = "IsKey", ValueType = TechMarkerValueType.Boolean });
        model.Links.Add(new TechLinkTypeDto { Id = 20, Name = "Consists of", ReverseName = "Is part of" });
        model.States.Add(new TechStateTypeDto { Id = 40, Name = "Draft" });
        var type = new TechObjectTypeDto { Id = 1, Name = "Detail", KeyAttributeName = "Name" };
        type.Attributes.Add(new TechObjectTypeAttributeDto { AttributeTypeId = 10, Markers = { new TechMarkerDto { MarkerTypeId = 30, Value = true } } });
        // The group item "1:10" holds type id 1 and attribute id 10 separated by a colon; the
        // rejection test shows that "1-10" fails to load.
        type.Decoration.AttributesGroups.Add(new TechObjectTypeAttributesGroupDto { Name = "Main", Items = { "1:10" } });
        type.Functions.Add(new TechScriptFunctionDto
        {
            Id = 2,
            Name = "Sum",
            ReturnType = "int",
            Arguments = { new TechScriptFunctionArgumentDto { TypeName = "int", Name = "a" }, new TechScriptFunctionArgumentDto { TypeName = "int", Name = "b" } },
            Body = sumBody,
        });
        model.Types.Add(type);
        model.TypesLinks.Add(new TechObjectsTypesLinkDto
        {
            Id = 5, ObjectTypeId1 = 1, ObjectTypeId2 = 1, LinkTypeId = 20, Direction = TechObjectsTypesLinkDirection.Direct,
            Attributes = { new TechObjectsTypesLinkAttributeDto { AttributeTypeId = 10 } },
        });
        model.TypesStates.Add(new TechObjectTypeStateDto { Id = 6, ObjectTypeId = 1, StateTypeId = 40 });
        // No type has id 99, yet Load accepts the filter: the loaded ObjectsTypes holds only
        // Detail, while the stored DTO keeps both ids.
        model.Filters.Add(new TechFilterDto { Id = 7, Name = "Details", TypesIds = { 1, 99 } });
        model.Constants.Add(new TechConstantDto { GroupName = "COMMON", Name = "DETAIL_TYPE", Value = "Detail" });
        // The numerator's parent, its child and its link type all point back at Detail and link
        // 20, which is what GetSuitableNumerators matches later.
        model.Numerators.Add(new TechNumeratorDto { Id = 8, Name = "Position", ParentId = 1, Parameters = { new TechNumeratorParametersDto { AttributeId = 10, ChildrenIds = { 1 }, LinkTypesIds = { 20 } } } });
        return model;
    }

    [Fact]
    public async Task BuildsLoadsStoresAndRunsTheModel()
    {
        var dto = CreateModel();
        // The assembly must be set on the DTO before serializing, so that the stored bytes include
        // it.
        var build = CsScriptBuilder.Build(dto);
        Assert.Empty(build.Errors);
        dto.Assembly = build.Assembly!;

        // The stored model comes back whole, the scripts assembly included.
        var stored = TechModelBinarySerializer.Deserialize(TechModelBinarySerializer.Serialize(dto));
        // Assert.Equal compares byte arrays element by element, so this checks the entire assembly
        // content.
        Assert.Equal(dto.Assembly, stored.Assembly);
        Assert.Equal("Is part of", stored.Links.Single().ReverseName);
        Assert.Equal(new[] { 1, 99 }, stored.Filters.Single().TypesIds);

        var model = TechModelFactory.Load(stored);
        var type = model.ObjectsTypes.GetByName("Detail");
        var mass = model.AttributesTypes.GetById(10);
        // Model objects are created once and refer to each other.
        Assert.Same(mass, type.Attributes.GetByType(mass).AttributeType);
        Assert.Same(type, model.ObjectsTypesLinks.Find(type, type, model.LinksTypes.GetByName("Consists of")).Single().ObjectType1);
        Assert.Same(type, model.Numerators.GetSuitableNumerators(type, type, model.LinksTypes.GetById(20)).Single().Parent);
        Assert.Equal(new[] { type }, model.Filters.GetByName("Details").ObjectsTypes);
        Assert.True(type.Attributes.Single().Markers.Contains("IsKey"));
        Assert.Equal("Detail", model.Constants.GetByName("DETAIL_TYPE").Value);
        Assert.Equal(40, model.ObjectsTypesStates.Find(type, model.StatesTypes.GetByName("Draft")).Single().StateType.Id);

        // [TechConstant] fields take the model constants, found by name or by "GROUP_NAME".
        var holder = new ConstantsHolder();
        model.Constants.FillConstantFieldsValues(holder);
        Assert.Equal(("Detail", "kept"), holder.Values);

        // The type's function runs from the model's scripts assembly.
        Assert.Equal(5, await model.ScriptEngine.Invoke(type.Functions.GetByName("Sum"), 2, 3));
        // The loaded model builds its scripts again (ToString and Verify stubs included).
        Assert.Empty(CsScriptBuilder.Build(model).Errors);
    }

    /// <summary>
    /// Field names are an underscore followed by GROUP_NAME: _COMMON_DETAIL_TYPE matches group
    /// COMMON and name DETAIL_TYPE, while _COMMON_MISSING matches no constant and keeps its
    /// initializer value "kept".
    /// </summary>
    private class ConstantsHolder
    {
        [TechConstant] private readonly string _COMMON_DETAIL_TYPE = string.Empty;
        [TechConstant] private readonly string _COMMON_MISSING = "kept";

        public (string, string) Values => (_COMMON_DETAIL_TYPE, _COMMON_MISSING);
    }

    [Fact]
    public void ParsesTreeFilters()
    {
        // Parse accepts a space after the comma, but ToString writes the ids back without it; the
        // number before the brackets becomes LinkId.
        var linked = TechObjectsTreeModelItemFilter.Parse("3[10, 20]");
        Assert.Equal((TechObjectsTreeModelItemFilterType.LinkTypeAndObjectType, 3), (linked.Type, linked.LinkId));
        Assert.Equal(new[] { 10, 20 }, linked.TypesIds);
        Assert.Equal("3[10,20]", linked.ToString());
        // With no number before the brackets, the filter selects object types only and LinkId
        // stays null.
        var types = TechObjectsTreeModelItemFilter.Parse("[7]");
        Assert.Equal((TechObjectsTreeModelItemFilterType.ObjectTypes, (int?)null), (types.Type, types.LinkId));
        Assert.Equal(new[] { 7 }, types.TypesIds);
        // A prefix that is not a number makes the whole filter None instead of throwing.
        Assert.Equal(TechObjectsTreeModelItemFilterType.None, TechObjectsTreeModelItemFilter.Parse("x[1]").Type);
    }

    [Theory]
    [InlineData("attribute type of a type attribute")]
    [InlineData("object type of a types link")]
    [InlineData("link type of a types link")]
    [InlineData("state of a type state")]
    [InlineData("marker type")]
    [InlineData("numerator parent")]
    [InlineData("attributes group item")]
    public void LoadRejectsBrokenReferences(string broken)
    {
        var dto = CreateModel();
        // Each case below changes one reference to an id that no item has, or changes the group
        // item's separator, and Load must reject the result.
        dto.Assembly = [1];
        switch (broken)
        {
            case "attribute type of a type attribute": dto.Types[0].Attributes[0].AttributeTypeId = 11; break;
            case "object type of a types link": dto.TypesLinks[0].ObjectTypeId2 = 2; break;
            case "link type of a types link": dto.TypesLinks[0].LinkTypeId = 21; break;
            case "state of a type state": dto.TypesStates[0].StateTypeId = 41; break;
            case "marker type": dto.Types[0].Attributes[0].Markers[0].MarkerTypeId = 31; break;
            case "numerator parent": dto.Numerators[0].ParentId = 2; break;
            case "attributes group item": dto.Types[0].Decoration.AttributesGroups[0].Items[0] = "1-10"; break;
        }

        Assert.Throws<IntegrityCorruptedException>(() => TechModelFactory.Load(dto));
    }

    [Fact]
    public void CompileErrorsPointAtTheScript()
    {
        var result = CsScriptBuilder.Build(CreateModel("return a + c;"));

        Assert.Null(result.Assembly);
        var error = Assert.Single(result.Errors);
        Assert.Equal("CS0103", error.Code);
        Assert.Equal(("type_1", "Detail", "Sum"), (error.ClassName, error.ClassAttributeName, error.FunctionName));
        // Line and column count from the start of the function body.
        Assert.Equal((0, 11), (error.StartLine, error.StartColumn));
    }
}
