namespace Welletec.Vertical.Core.Model
{
    /// <summary>
    /// Item of the attribute grouping fields.
    /// </summary>
    public class TechObjectTypeAttributesGroupItem : ITechObjectTypeAttributesGroupItem
    {
        /// <summary>
        /// Creates an instance of the item for grouping fields.
        /// </summary>
        public TechObjectTypeAttributesGroupItem(string data)
        {
            // Parsing happens once here, so a malformed string fails construction instead of
            // surfacing later.
            var (sourceId, typeId) = ConvertDataToItem(data);

            AttributeSourceId = sourceId;
            AttributeTypeId = typeId;
        }

        /// <summary>
        /// Attribute source object type ID.
        /// </summary>
        public int AttributeSourceId { get; }

        /// <summary>
        /// Attribute type ID.
        /// </summary>
        public int AttributeTypeId { get; }

        /// <summary>
        /// Creates a grouping data transfer object <see cref="TechObjectTypeAttributesGroupItem"/>.
        /// </summary>
        public string ToDto()
        {
            // Produces the same "source:type" form the constructor parses, for example 12 and 7
            // become "12:7".
            return $"{AttributeSourceId}:{AttributeTypeId}";
        }

        /// <summary>
        /// Any input other than exactly two integers separated by one colon is treated as corrupted
        /// data; a null string throws from Split before these checks.
        /// </summary>
        private (int sourceId, int typeId) ConvertDataToItem(string data)
        {
            var elements = data.Split(':');

            // Rejects both "12" and "12:7:3".
            if (elements.Length != 2)
            {
                throw new IntegrityCorruptedException();
            }

            // TryParse uses the current culture and accepts surrounding whitespace and a leading
            // sign, so " -3" parses as -3.
            if (!int.TryParse(elements[0], out var sourceId))
            {
                throw new IntegrityCorruptedException();
            }

            if (!int.TryParse(elements[1], out var typeId))
            {
                throw new IntegrityCorruptedException();
            }

            return (sourceId, typeId);
        }
    }
}
