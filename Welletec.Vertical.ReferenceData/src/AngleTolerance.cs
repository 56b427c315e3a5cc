/*
 * Holds one angle tolerance entry, with its bounds, radian value and angle text, copied from a
 * DTO; ToDto builds a fresh DTO with the same four values.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class AngleTolerance
{
    public readonly double Min;

    public readonly double Max;

    public readonly double Radians;

    public readonly string Angle;

    public AngleTolerance(AngleToleranceDto data)
    {
        Min = data.Min;
        Max = data.Max;
        Radians = data.Radians;
        Angle = data.Angle;
    }

    public AngleToleranceDto ToDto()
    {
        return new AngleToleranceDto
        {
            Min = Min,
            Max = Max,
            Radians = Radians,
            Angle = Angle
        };
    }
}
