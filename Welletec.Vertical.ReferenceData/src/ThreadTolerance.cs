/*
 * Holds one thread tolerance row as read-only fields copied from a ThreadToleranceDto, and turns
 * back into a new DTO through ToDto. ThreadData builds one instance per row of
 * ThreadTolerances.json. The three nullable fields keep null as a distinct value through both
 * copies, so a row without a diameter range or default flag stays without one.
 */
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;
using System.Diagnostics;

namespace Welletec.Vertical.ReferenceData
{
    /// <summary>
    /// Допуски резьб
    /// </summary>
    [DebuggerDisplay("Type = {Type} Kind = {Kind} EngagementLengthGroup = {EngagementLengthGroup} Accuracy = {Accuracy} Group = {Group} Tolerance = {Tolerance} DiameterMin = {DiameterMin} DiameterMax = {DiameterMax} IsDefault = {IsDefault}")]
    public class ThreadTolerance
    {
        /// <inheritdoc cref="ThreadDto.Type" />
        public readonly ThreadType Type;

        /// <inheritdoc cref="ThreadDto.Kind" />
        public readonly ThreadKind Kind;

        /// <inheritdoc cref="ThreadToleranceDto.EngagementLengthGroup" />
        public readonly ThreadEngagementLengthGroup EngagementLengthGroup;

        /// <inheritdoc cref="ThreadToleranceDto.Accuracy" />
        public readonly ThreadToleranceAccuracy Accuracy;

        /// <inheritdoc cref="ThreadToleranceDto.Group" />
        public readonly ThreadToleranceGroup Group;

        /// <inheritdoc cref="ThreadToleranceDto.Tolerance" />
        public readonly string Tolerance;

        /// <inheritdoc cref="ThreadToleranceDto.DiameterMin" />
        public readonly double? DiameterMin;

        /// <inheritdoc cref="ThreadToleranceDto.DiameterMax" />
        public readonly double? DiameterMax;

        /// <inheritdoc cref="ThreadToleranceDto.IsDefault" />
        public readonly bool? IsDefault;

        /// <summary>
        /// Создает экземпляр типа <see cref="ThreadTolerance"/> на основании данных типа <paramref name="data"/>
        /// </summary>
        /// <param name="data">Исходные данные</param>
        public ThreadTolerance(ThreadToleranceDto data)
        {
            // A null data argument throws NullReferenceException here, before any field is
            // assigned.
            Type = data.Type;
            Kind = data.Kind;
            EngagementLengthGroup = data.EngagementLengthGroup;
            Accuracy = data.Accuracy;
            Group = data.Group;
            // Tolerance defaults to an empty string in the DTO, so a row without a "tolerance" key
            // gives an empty string here, not null.
            Tolerance = data.Tolerance;
            // Copied as nullable values without HasValue checks, so null stays null rather than
            // becoming 0 or false.
            DiameterMin = data.DiameterMin;
            DiameterMax = data.DiameterMax;
            IsDefault = data.IsDefault;
        }

        #region DTO

        /// <summary>
        /// Returns a new DTO on each call, so edits to it leave this instance unchanged.
        /// </summary>
        public ThreadToleranceDto ToDto() => new()
        {
            Type = Type,
            Kind = Kind,
            EngagementLengthGroup = EngagementLengthGroup,
            Accuracy = Accuracy,
            Group = Group,
            Tolerance = Tolerance,
            DiameterMin = DiameterMin,
            DiameterMax = DiameterMax,
            IsDefault = IsDefault,
        };

        #endregion
    }
}
