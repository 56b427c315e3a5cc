/*
 * Holds one dimension tolerance entry copied from its DTO: the two bounds, the Es and Ei values
 * and an applicability flag. ToDto builds a fresh DTO with the same five values, and nothing is
 * checked or converted on the way.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class DimensionTolerance
{
    public readonly double Min;

    public readonly double Max;

    public readonly double Es;

    public readonly double Ei;
    public readonly bool IsApplicable;

    public DimensionTolerance(DimensionToleranceDto data)
    {
        Min = data.Min;
        Max = data.Max;
        Es = data.Es;
        Ei = data.Ei;
        IsApplicable = data.IsApplicable;
    }

    public DimensionToleranceDto ToDto()
    {
        return new DimensionToleranceDto
        {
            Min = Min,
            Max = Max,
            Es = Es,
            Ei = Ei,
            IsApplicable = IsApplicable
        };
    }
}
