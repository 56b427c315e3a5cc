/*
 * Holds one geometrical tolerance entry copied from its DTO and rebuilds an equal DTO on request.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;

namespace Welletec.Vertical.ReferenceData;

public class GeometricalTolerance
{
    public readonly GeometricalCharacteristics Type;

    public readonly GeometricalCharacteristicKind Kind;

    /// <summary>
    /// Array assignment copies the reference, so this array is shared with the source DTO and with
    /// every DTO made by ToDto; readonly stops reassignment, not changes to elements.
    /// </summary>
    public readonly double[] Intervals;

    public readonly int StartIndex;
    public readonly bool IsBasic; 
    /// <summary>
    /// Nullable, so an unset value stays null through the round trip.
    /// </summary>
    public readonly bool? IsAdditional;

    public GeometricalTolerance(GeometricalToleranceDto data)
    {
        Type = data.Type;
        Kind = data.Kind;
        Intervals = data.Intervals;
        StartIndex = data.StartIndex;
        IsBasic = data.IsBasic;
        IsAdditional = data.IsAdditional;
    }

    public GeometricalToleranceDto ToDto()
    {
        return new GeometricalToleranceDto
        {
            Type = Type,
            Kind = Kind,
            Intervals = Intervals,
            StartIndex = StartIndex,
            IsBasic = IsBasic,
            IsAdditional = IsAdditional,
        };
    }
}
