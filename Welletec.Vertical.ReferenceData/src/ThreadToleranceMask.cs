/*
 * Holds one thread tolerance mask row as read-only fields copied from a ThreadToleranceMaskDto,
 * and rebuilds a new DTO from them through ToDto. ThreadData creates one instance per row of
 * ThreadToleranceMasks.json. The four degree and deviation strings have no defaults in the DTO, so
 * any of them may be null here when the source row omits the key.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;
using System.Diagnostics;

namespace Welletec.Vertical.ReferenceData
{
    /// <summary>
    /// Маска допуска резьбы
    /// </summary>
    [DebuggerDisplay("Type = {Type} Kind = {Kind} DiameterMin = {DiameterMin} DiameterMax = {DiameterMax} FirstDegree = {FirstDegree} SecondDegree = {SecondDegree} FirstDeviation = {FirstDeviation} SecondDeviation = {SecondDeviation}")]
    public class ThreadToleranceMask
    {
        /// <inheritdoc cref="ThreadDto.Type" />
        public readonly ThreadType Type;

        /// <inheritdoc cref="ThreadDto.Kind" />
        public readonly ThreadKind Kind;
        
        /// <inheritdoc cref="ThreadToleranceMaskDto.DiameterMin" />
        public readonly double? DiameterMin;

        /// <inheritdoc cref="ThreadToleranceMaskDto.DiameterMax" />
        public readonly double? DiameterMax;

        /// <inheritdoc cref="ThreadToleranceMaskDto.FirstDegree" />
        public readonly string FirstDegree;

        /// <inheritdoc cref="ThreadToleranceMaskDto.SecondDegree" />
        public readonly string SecondDegree;
        
        /// <inheritdoc cref="ThreadToleranceMaskDto.FirstDeviation" />
        public readonly string FirstDeviation;
        
        /// <inheritdoc cref="ThreadToleranceMaskDto.SecondDeviation" />
        public readonly string SecondDeviation;

        /// <summary>
        /// Создает экземпляр типа <see cref="ThreadToleranceMask"/> на основании данных типа <paramref name="data"/>
        /// </summary>
        /// <param name="data">Исходные данные</param>
        public ThreadToleranceMask(ThreadToleranceMaskDto data)
        {
            // Passing null for data throws NullReferenceException on this first read.
            Type = data.Type;
            Kind = data.Kind;
            // Both bounds are nullable and copied as is, so a missing bound stays null through the
            // round trip.
            DiameterMin = data.DiameterMin;
            DiameterMax = data.DiameterMax;
            // The strings are copied as references and are never parsed or validated here.
            FirstDegree = data.FirstDegree;
            SecondDegree = data.SecondDegree;
            FirstDeviation = data.FirstDeviation;
            SecondDeviation = data.SecondDeviation;
        }
        
        #region DTO

        /// <summary>
        /// Creates a new DTO on each call; the strings are shared but cannot be changed, so edits
        /// to the result leave this instance unaffected.
        /// </summary>
        public ThreadToleranceMaskDto ToDto() => new()
        {
            Type = Type,
            Kind = Kind,
            DiameterMin = DiameterMin,
            DiameterMax = DiameterMax,
            FirstDegree = FirstDegree,
            SecondDegree = SecondDegree,
            FirstDeviation = FirstDeviation,
            SecondDeviation = SecondDeviation,
        };

        #endregion
    }
}
