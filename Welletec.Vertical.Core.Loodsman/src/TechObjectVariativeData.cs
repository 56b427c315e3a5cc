/*
 * Holds per-object variative data and converts it between a DTO, a compact binary blob and the
 * ITechObjectVariativeData interface. The byte-array constructor reads fields in exactly the order
 * Save writes them, so the two must change together. The last two fields are read inside try
 * blocks, so a blob that ends after the excluded-children list still loads with their defaults.
 * The DTO constructor and ToDto share collection objects instead of copying them, and
 * SourceObjectId exists only in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Welletec.Vertical.Core.Loodsman
{
    internal class TechObjectVariativeData : ITechObjectVariativeData
    {
        /// <summary>
        /// Takes the DTO's collections by reference. Only OriginalObjectKeyAttr is normalized, with
        /// null becoming empty, which keeps Save from throwing on it.
        /// </summary>
        public TechObjectVariativeData(TechObjectVariativeDataDto data)
        {
            TemplatedState = data.TemplatedState;
            ExternalChildrenStates = data.ExternalChildrenStates;
            OriginalObjectKeyAttr = data.OriginalObjectKeyAttr ?? string.Empty;
            OriginalObjectId = data.OriginalObjectId;
            OriginalLinkId = data.OriginalLinkId;
            VariativeObjects = data.VariativeObjects;
            ExcludedChildrenObjects = data.ExcludedChildrenObjects;
            VariativeObjectsFamilies = data.VariativeObjectsFamilies;
        }

        /// <summary>
        /// Empty state: not templated, empty collections and -1 for both ids, the same values the
        /// byte constructor starts from before reading.
        /// </summary>
        public TechObjectVariativeData()
        {
            TemplatedState = TechObjectTemplatedStates.NotTemplated;
            ExternalChildrenStates = new Dictionary<int, TechObjectTemplatedStates>();
            OriginalObjectKeyAttr = string.Empty;
            OriginalObjectId = -1;
            OriginalLinkId = -1;
            VariativeObjects = new List<KeyValuePair<int, string>>();
            ExcludedChildrenObjects = new List<KeyValuePair<int, int>>();
            VariativeObjectsFamilies = new List<KeyValuePair<int, int>>();
        }

        public TechObjectVariativeData(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // Defaults are set first so that any field the optional trailing reads fail to fill
            // still holds a defined value.
            TemplatedState = TechObjectTemplatedStates.NotTemplated;
            ExternalChildrenStates = new Dictionary<int, TechObjectTemplatedStates>();
            OriginalObjectKeyAttr = string.Empty;
            OriginalObjectId = -1;
            OriginalLinkId = -1;
            VariativeObjects = new List<KeyValuePair<int, string>>();
            ExcludedChildrenObjects = new List<KeyValuePair<int, int>>();
            VariativeObjectsFamilies = new List<KeyValuePair<int, int>>();

            using (MemoryStream memoryStream = new MemoryStream(data))
            using (var reader = new BinaryReader(memoryStream, Encoding.UTF8))
            {
                // Read order is: Int32 state, then an Int32 count of (Int32, Int32) pairs, then a
                // length-prefixed UTF-8 key attribute and an Int32 object id. Counted (Int32,
                // string) and (Int32, Int32) lists follow. A blob that ends before OriginalLinkId
                // throws EndOfStreamException out of the constructor.
                this.TemplatedState = (TechObjectTemplatedStates)reader.ReadInt32();
                this.ExternalChildrenStates = new Dictionary<int, TechObjectTemplatedStates>();

                {
                    var count = reader.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key and nothing
                        // here catches it, so a blob containing a duplicated child id fails to
                        // load.
                        this.ExternalChildrenStates.Add(reader.ReadInt32(), (TechObjectTemplatedStates)reader.ReadInt32());
                    }
                }

                this.OriginalObjectKeyAttr = reader.ReadString();
                this.OriginalObjectId = reader.ReadInt32();

                {
                    var count = reader.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        this.VariativeObjects.Add(new KeyValuePair<int, string>(reader.ReadInt32(), reader.ReadString()));
                    }
                }

                {
                    var count = reader.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        this.ExcludedChildrenObjects.Add(new KeyValuePair<int, int>(reader.ReadInt32(), reader.ReadInt32()));
                    }
                }

                // Any exception is swallowed here, so a blob that stops after the excluded list
                // leaves OriginalLinkId at -1.
                try
                {
                    this.OriginalLinkId = reader.ReadInt32();
                }
                catch
                { 
                }
                // This read is also swallowed. If the stream ends partway through the list, the
                // pairs read before the failure stay in VariativeObjectsFamilies.
                try
                {
                    var count = reader.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        this.VariativeObjectsFamilies.Add(new KeyValuePair<int, int>(reader.ReadInt32(), reader.ReadInt32()));
                    }
                }
                catch
                {
                }
            }
        }

        public TechObjectTemplatedStates TemplatedState { get; }

        public Dictionary<int, TechObjectTemplatedStates> ExternalChildrenStates { get; }

        public string OriginalObjectKeyAttr { get; }

        public int OriginalObjectId { get; }

        public int OriginalLinkId { get; }

        public List<KeyValuePair<int, string>> VariativeObjects { get; }

        public List<KeyValuePair<int, int>> VariativeObjectsFamilies { get; }

        public List<KeyValuePair<int, int>> ExcludedChildrenObjects { get; }

        /// <summary>
        /// No constructor sets it, and neither Save nor ToDto carries it, so it reads 0 after
        /// construction and is lost on any round trip.
        /// </summary>
        public int SourceObjectId { get; set; }

        /// <summary>
        /// The DTO receives the same collection instances, so mutating either side afterwards
        /// changes both.
        /// </summary>
        public TechObjectVariativeDataDto ToDto()
        {
            return new TechObjectVariativeDataDto {
                TemplatedState = TemplatedState,
                ExternalChildrenStates = ExternalChildrenStates,
                OriginalObjectKeyAttr = OriginalObjectKeyAttr,
                OriginalObjectId = OriginalObjectId,
                OriginalLinkId = OriginalLinkId,
                VariativeObjects = VariativeObjects,
                ExcludedChildrenObjects = ExcludedChildrenObjects,
                VariativeObjectsFamilies = VariativeObjectsFamilies
            };
        }

        /// <summary>
        /// Writes fields in the order the byte constructor reads them. For example, a default
        /// instance produces 29 bytes. These are seven Int32 values (the state, four counts and two
        /// ids) plus one length-prefix byte for the empty key attribute.
        /// </summary>
        public byte[] Save()
        {
            using MemoryStream memStream = new MemoryStream();
            using var writer = new BinaryWriter(memStream, Encoding.UTF8);
            writer.Write((int)this.TemplatedState);
            writer.Write(this.ExternalChildrenStates.Count);
            foreach (var kvp in this.ExternalChildrenStates)
            {
                writer.Write(kvp.Key);
                writer.Write((int)kvp.Value);
            }

            // BinaryWriter.Write(string) throws on null, so OriginalObjectKeyAttr must not be
            // null. A null from a DTO is stored as an empty string.
            writer.Write(this.OriginalObjectKeyAttr);
            writer.Write(this.OriginalObjectId);
            writer.Write(this.VariativeObjects.Count);
            foreach (var kvp in this.VariativeObjects)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }

            writer.Write(this.ExcludedChildrenObjects.Count);
            foreach (var kvp in this.ExcludedChildrenObjects)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }

            writer.Write(this.OriginalLinkId);
            writer.Write(this.VariativeObjectsFamilies.Count);
            foreach (var kvp in this.VariativeObjectsFamilies)
            {
                writer.Write(kvp.Key);
                writer.Write(kvp.Value);
            }

            // Flush pushes any buffered writer output into memStream before ToArray copies it.
            // Both are still open here because the using declarations dispose only at method exit.
            writer.Flush();
            return memStream.ToArray();
        }

        #region Explicit Interfaces
        /// <summary>
        /// Interface members forward to the public properties, so both views return the same object
        /// instances.
        /// </summary>
        string ITechObjectVariativeData.OriginalObjectKeyAttr => this.OriginalObjectKeyAttr;
        int ITechObjectVariativeData.OriginalObjectId => this.OriginalObjectId;
        int ITechObjectVariativeData.OriginalLinkId => this.OriginalLinkId;
        TechObjectTemplatedStates ITechObjectVariativeData.TemplatedState => this.TemplatedState;
        Dictionary<int, TechObjectTemplatedStates> ITechObjectVariativeData.ExternalChildrenStates => this.ExternalChildrenStates;
        List<KeyValuePair<int, int>> ITechObjectVariativeData.ExcludedChildrenObjects => this.ExcludedChildrenObjects;
        List<KeyValuePair<int, string>> ITechObjectVariativeData.VariativeObjects => this.VariativeObjects;
        List<KeyValuePair<int, int>> ITechObjectVariativeData.VariativeObjectsFamilies => this.VariativeObjectsFamilies;
        #endregion

        #region ITechObjectVariativeData Members


        /// <summary>
        /// Saving or converting through the interface runs the same public methods, producing
        /// identical bytes and DTOs.
        /// </summary>
        byte[] ITechObjectVariativeData.Save()
        {
            return this.Save();
        }

        #endregion

        TechObjectVariativeDataDto ITechObjectVariativeData.ToDto()
        {
            return ToDto();
        }
    }
}
