/*
 * Holds a read-only snapshot of one entry of a link, built from its DTO, and can turn it back into
 * a DTO. Its attributes come from a source created with this entry as owner.
 */
using System;
using Welletec.Vertical.Loodsman;

namespace Welletec.Vertical.Core.Loodsman
{
    internal partial class TechObjectsLinkEntry : ITechObjectsLinkEntry
    {
        public TechObjectsLinkEntry(TechObjectsLinkEntryDto data, TechObjectsLink owner)
        {
            Link = owner;
            Id = data.Id;
            Type = data.Type;
            // A missing or malformed key becomes null, so ToDto writes it back as an empty string,
            // not as the original text.
            Key = Guid.TryParse(data.Key, out var key) ? key : null;
            FamilyKey = Guid.TryParse(data.FamilyKey, out var familyKey) ? familyKey : null;
            CadKey = data.CadKey;
            CadPlacement = data.CadPlacement;
            MinQuantity = data.MinQuantity;
            MaxQuantity = data.MaxQuantity;
            Attributes = new TechObjectsLinkEntryAttributesSource(this);
        }

        #region ITechObjectsLinkEntry implementations

        public ITechObjectsLink Link { get; }

        public int Id { get; }

        public TechObjectsLinkEntryType Type { get; }

        public Guid? Key { get; }

        public Guid? FamilyKey { get; }

        public string CadKey { get; }

        public string CadPlacement { get; }

        public double MinQuantity { get; }

        public double MaxQuantity { get; }

        public ITechObjectsLinkEntryAttributesSource Attributes { get; }

        /// <summary>
        /// Keys are written in Guid's default hyphenated form, and a null key becomes an empty
        /// string.
        /// </summary>
        public TechObjectsLinkEntryDto ToDto()
        {
            return new TechObjectsLinkEntryDto
            {
                Id = Id,
                Type = Type,
                Key = Key?.ToString() ?? string.Empty,
                FamilyKey = FamilyKey?.ToString() ?? string.Empty,
                CadKey = CadKey,
                CadPlacement = CadPlacement,
                MinQuantity = MinQuantity,
                MaxQuantity = MaxQuantity
            };
        }

        TechObjectsLinkEntryDto ITechObjectsLinkEntry.ToDto() => ToDto();

        #endregion ITechObjectsLinkEntry implementations
    }
}
