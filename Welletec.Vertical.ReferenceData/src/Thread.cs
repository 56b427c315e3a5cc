/*
 * Holds one thread definition: its type and kind, the nominal diameter with a separate display
 * string, the preferred row, and the pitch with its type. It also holds the applicability of pitch
 * and diameter, three characteristic diameters and four optional length values. The constructor
 * copies every field from a ThreadDto, and ToDto copies them back into a new one. The two must be
 * kept in step when a field is added; a field missed in either place would come back at its
 * default after a round trip.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;

namespace Welletec.Vertical.ReferenceData;

public class Thread
{
    public readonly ThreadType Type;
    public readonly ThreadKind Kind;
    public readonly double Diameter;
    /// <summary>
    /// Kept as text alongside the numeric Diameter, so the value shown does not have to be derived
    /// from the number.
    /// </summary>
    public readonly string DiameterDisplayValue;
    public readonly int PreferredRow;
    public readonly double Pitch;
    public readonly ThreadPitchType PitchType;
    public readonly ThreadApplicability PitchApplicability;
    public readonly ThreadApplicability DiameterApplicability;
    public readonly double MinorDiameter;
    public readonly double PitchDiameter;
    public readonly double MajorDiameter;
    /// <summary>
    /// These four are nullable and stay null through the round trip when the DTO leaves them unset.
    /// </summary>
    public readonly double? InternalDiameter;
    public readonly double? WorkLength;
    public readonly double? LengthToBaseplaneDisplayValue;
    public readonly double? LengthToBaseplaneDeviationDisplayValue;


    public Thread(ThreadDto data)
    {
        Type = data.Type;
        Kind = data.Kind;
        Diameter = data.Diameter;
        DiameterDisplayValue = data.DiameterDisplayValue;
        PreferredRow = data.PreferredRow;
        Pitch = data.Pitch;
        PitchType = data.PitchType;
        PitchApplicability = data.PitchApplicability;
        DiameterApplicability = data.DiameterApplicability;
        MinorDiameter = data.MinorDiameter;
        PitchDiameter = data.PitchDiameter;
        MajorDiameter = data.MajorDiameter;
        InternalDiameter = data.InternalDiameter;
        WorkLength = data.WorkLength;
        LengthToBaseplaneDisplayValue = data.LengthToBaseplaneDisplayValue;
        LengthToBaseplaneDeviationDisplayValue = data.LengthToBaseplaneDeviationDisplayValue;
    }

    public ThreadDto ToDto()
    {
        return new ThreadDto
        {
            Type = Type,
            Kind = Kind,
            Diameter = Diameter,
            DiameterDisplayValue = DiameterDisplayValue,
            PreferredRow = PreferredRow,
            Pitch = Pitch,
            PitchType = PitchType,
            PitchApplicability = PitchApplicability,
            DiameterApplicability = DiameterApplicability,
            MinorDiameter = MinorDiameter,
            PitchDiameter = PitchDiameter,
            MajorDiameter = MajorDiameter,
            InternalDiameter = InternalDiameter,
            WorkLength = WorkLength,
            LengthToBaseplaneDisplayValue = LengthToBaseplaneDisplayValue,
            LengthToBaseplaneDeviationDisplayValue = LengthToBaseplaneDeviationDisplayValue,
        };
    }
}
