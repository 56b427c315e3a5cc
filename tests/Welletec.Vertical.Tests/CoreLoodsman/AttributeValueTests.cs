using Welletec.ComplexValues;
using ComplexValueFactory = Welletec.Vertical.Core.Loodsman.Internals.ComplexValueFactory;

namespace Welletec.Vertical.Tests.CoreLoodsman;

/// <summary>
/// Values read back from the strings the server keeps for attributes.
/// </summary>
public class AttributeValueTests
{
    [Fact]
    public void ServerStringsBecomeTypedValues()
    {
        Assert.Equal("Сталь 45", ((StringValue)ComplexValueFactory.Create(ComplexValueType.String, "Сталь 45")).Value);
        Assert.Equal(12, ((IntegerValue)ComplexValueFactory.Create(ComplexValueType.Integer, "12")).Value);
        Assert.Equal(2.5, ((DoubleValue)ComplexValueFactory.Create(ComplexValueType.Double, "2.5")).Value);
        // Logical values come as written (True/False) or as 1/0.
        Assert.True(((BooleanValue)ComplexValueFactory.Create(ComplexValueType.Boolean, "True")).Value);
        Assert.False(((BooleanValue)ComplexValueFactory.Create(ComplexValueType.Boolean, "0")).Value);
        Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), ((DateTimeValue)ComplexValueFactory.Create(ComplexValueType.DateTime, "2024-03-05T14:07:09")).Value);
        // No text, or text that is not of the kind, gives an empty value of the kind.
        Assert.True(ComplexValueFactory.Create(ComplexValueType.Integer, "").IsEmpty);
        Assert.True(ComplexValueFactory.Create(ComplexValueType.Double, "много").IsEmpty);
    }
}
