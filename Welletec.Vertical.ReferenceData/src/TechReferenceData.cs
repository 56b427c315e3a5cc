/*
 * Gathers the angle, dimension, geometrical tolerance, roughness and thread reference data into
 * one object and converts all of it to a single DTO.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;

namespace Welletec.Vertical.ReferenceData;

public class TechReferenceData
{
    /// <summary>
    /// Each section reads its files as it is created, in this order, so building this object hits
    /// the disk several times and fails at the first missing file.
    /// </summary>
    public TechReferenceData()
    {
        Angles = new AngleToleranceData();
        Dimensions = new DimensionToleranceData();
        GeometricalTolerances = new GeometricalToleranceData();
        Roughness = new RoughnessData();
        Threads = new ThreadData();
    }
    
    public AngleToleranceData Angles { get; }

    public DimensionToleranceData Dimensions { get; }

    public GeometricalToleranceData GeometricalTolerances { get; }

    public RoughnessData Roughness { get; }
    
    public ThreadData Threads { get; }

    public ReferenceDataDto ToDto()
    {
        var data = new ReferenceDataDto()
        {
            Angles = Angles.ToDto(),
            Dimensions = Dimensions.ToDto(),
            GeometricalTolerances = GeometricalTolerances.ToDto(),
            Roughness = Roughness.ToDto(),
            Threads = Threads.ToDto(),
        };
        return data;
    }
}
