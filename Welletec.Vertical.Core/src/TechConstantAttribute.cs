namespace Welletec.Vertical.Core;

/// <summary>
/// Признак поля-константы.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TechConstantAttribute : Attribute
{
}
