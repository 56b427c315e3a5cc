/*
 * Holds one thread deviation row as read-only fields: the constructor copies every field of a
 * ThreadDeviationDto, and ToDto copies them back into a new DTO. ThreadData builds one instance
 * per row read from ThreadDeviations.json and calls ToDto when it assembles its ThreadDataDto. The
 * six diameter deviation values stay strings, so neither direction parses anything and a round
 * trip returns equal values.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;
using System.Diagnostics;

namespace Welletec.Vertical.ReferenceData
{
    /// <summary>
    /// Предельные отклонения диаметров резьб
    /// </summary>
    [DebuggerDisplay("Type = {Type} Kind = {Kind} Pitch = {Pitch} Tolerance = {Tolerance} DiameterMin = {DiameterMin} DiameterMax = {DiameterMax}")]
    public class ThreadDeviation
    {
        /// <inheritdoc cref="ThreadDto.Type" />
        public readonly ThreadType Type;

        /// <inheritdoc cref="ThreadDto.Kind" />
        public readonly ThreadKind Kind;

        /// <inheritdoc cref="ThreadDeviationDto.Pitch" />
        public readonly double Pitch;

        /// <inheritdoc cref="ThreadDeviationDto.Tolerance" />
        public readonly string Tolerance;

        /// <inheritdoc cref="ThreadDeviationDto.DiameterMin" />
        public readonly double DiameterMin;

        /// <inheritdoc cref="ThreadDeviationDto.DiameterMax" />
        public readonly double DiameterMax;

        /// <inheritdoc cref="ThreadDeviationDto.MajorDiameterEsDisplayValue" />
        public readonly string MajorDiameterEsDisplayValue;

        /// <inheritdoc cref="ThreadDeviationDto.MajorDiameterEiDisplayValue" />
        public readonly string MajorDiameterEiDisplayValue;

        /// <inheritdoc cref="ThreadDeviationDto.PitchDiameterEsDisplayValue" />
        public readonly string PitchDiameterEsDisplayValue;

        /// <inheritdoc cref="ThreadDeviationDto.PitchDiameterEiDisplayValue" />
        public readonly string PitchDiameterEiDisplayValue;

        /// <inheritdoc cref="ThreadDeviationDto.MinorDiameterEsDisplayValue" />
        public readonly string MinorDiameterEsDisplayValue;

        /// <inheritdoc cref="ThreadDeviationDto.MinorDiameterEiDisplayValue" />
        public readonly string MinorDiameterEiDisplayValue;

        /// <summary>
        /// Создает экземпляр типа <see cref="ThreadDeviation"/> на основании данных типа <paramref name="data"/>
        /// </summary>
        /// <param name="data">Исходные данные</param>
        public ThreadDeviation(ThreadDeviationDto data)
        {
            // Reads data without a null check, so passing null throws NullReferenceException
            // before any field is set.
            Type = data.Type;
            Kind = data.Kind;
            Pitch = data.Pitch;
            // Tolerance has no default in the DTO, so it is null here when the row lacks a
            // "tolerancegroup" key.
            Tolerance = data.Tolerance;
            // The diameter range is copied as given; nothing here checks that DiameterMin does not
            // exceed DiameterMax.
            DiameterMin = data.DiameterMin;
            DiameterMax = data.DiameterMax;
            // The six display strings default to empty in the DTO, so a missing key arrives here
            // as an empty string, while an explicit JSON null arrives as null.
            MajorDiameterEsDisplayValue = data.MajorDiameterEsDisplayValue;
            MajorDiameterEiDisplayValue = data.MajorDiameterEiDisplayValue;
            PitchDiameterEsDisplayValue = data.PitchDiameterEsDisplayValue;
            PitchDiameterEiDisplayValue = data.PitchDiameterEiDisplayValue;
            MinorDiameterEsDisplayValue = data.MinorDiameterEsDisplayValue;
            MinorDiameterEiDisplayValue = data.MinorDiameterEiDisplayValue;
        }

        #region DTO

        /// <summary>
        /// Builds a fresh DTO on each call with the same field values, so changes to the returned
        /// object do not touch this instance; the strings are shared references but cannot be
        /// mutated.
        /// </summary>
        public ThreadDeviationDto ToDto() => new()
        {
            Type = Type,
            Kind = Kind,
            Pitch = Pitch,
            Tolerance = Tolerance,
            DiameterMin = DiameterMin,
            DiameterMax = DiameterMax,
            MajorDiameterEsDisplayValue = MajorDiameterEsDisplayValue,
            MajorDiameterEiDisplayValue = MajorDiameterEiDisplayValue,
            PitchDiameterEsDisplayValue = PitchDiameterEsDisplayValue,
            PitchDiameterEiDisplayValue = PitchDiameterEiDisplayValue,
            MinorDiameterEsDisplayValue = MinorDiameterEsDisplayValue,
            MinorDiameterEiDisplayValue = MinorDiameterEiDisplayValue,
        };

        #endregion
    }
}
