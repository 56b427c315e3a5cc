/*
 * Holds one roughness value with its favourite flag, copied from a DTO and turned back into an
 * equal DTO by ToDto.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class Roughness
{
    public readonly double Value;

    public readonly bool IsFavourite;

    public Roughness(RoughnessDto data)
    {
        Value = data.Value;
        IsFavourite = data.IsFavourite;
    }

    public RoughnessDto ToDto()
    {
        return new RoughnessDto
        {
            Value = Value,
            IsFavourite = IsFavourite
        };
    }
}
