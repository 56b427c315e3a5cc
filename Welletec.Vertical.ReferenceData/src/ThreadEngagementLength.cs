/*
 * Holds one engagement length row as read-only fields: the constructor copies a
 * ThreadEngagementLengthDto field by field, and ToDto builds a new DTO from the same values.
 * ThreadData creates one instance per row of ThreadEngagementLengths.json. All six fields are
 * value types, so the copy fully detaches the instance from the DTO it came from.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;
using System.Diagnostics;

namespace Welletec.Vertical.ReferenceData
{
    /// <summary>
    /// Длины свинчивания резьбы
    /// </summary>
    [DebuggerDisplay("Type = {Type} Pitch = {Pitch} DiameterMin = {DiameterMin} DiameterMax = {DiameterMax} MinEngagementLength = {MinEngagementLength} MaxEngagementLength = {MaxEngagementLength}")]
    public class ThreadEngagementLength
    {
        /// <inheritdoc cref="ThreadDto.Type" />
        public readonly ThreadType Type;

        /// <inheritdoc cref="ThreadEngagementLengthDto.Pitch" />
        public readonly double Pitch;

        /// <inheritdoc cref="ThreadEngagementLengthDto.DiameterMin" />
        public readonly double DiameterMin;

        /// <inheritdoc cref="ThreadEngagementLengthDto.DiameterMax" />
        public readonly double DiameterMax;

        /// <inheritdoc cref="ThreadEngagementLengthDto.MinEngagementLength" />
        public readonly double MinEngagementLength;

        /// <inheritdoc cref="ThreadEngagementLengthDto.MaxEngagementLength" />
        public readonly double MaxEngagementLength;

        /// <summary>
        /// Создает экземпляр типа <see cref="ThreadEngagementLength"/> на основании данных типа <paramref name="data"/>
        /// </summary>
        /// <param name="data">Исходные данные</param>
        public ThreadEngagementLength(ThreadEngagementLengthDto data)
        {
            // A null data argument throws NullReferenceException on this first read.
            Type = data.Type;
            Pitch = data.Pitch;
            // The diameter range and lengths are copied unchecked, so a row with DiameterMin above
            // DiameterMax or MinEngagementLength above MaxEngagementLength is kept as is.
            DiameterMin = data.DiameterMin;
            DiameterMax = data.DiameterMax;
            MinEngagementLength = data.MinEngagementLength;
            MaxEngagementLength = data.MaxEngagementLength;
        }

        #region DTO

        /// <summary>
        /// Each call returns a new DTO, so callers may change it freely without affecting this
        /// instance.
        /// </summary>
        public ThreadEngagementLengthDto ToDto() => new()
        {
            Type = Type,
            Pitch = Pitch,
            DiameterMin = DiameterMin,
            DiameterMax = DiameterMax,
            MinEngagementLength = MinEngagementLength,
            MaxEngagementLength = MaxEngagementLength,
        };

        #endregion
    }
}
