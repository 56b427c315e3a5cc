// Part of the stand-in for the reference-data server: its in-memory data, loaded from Seed/ReferenceData/.
using System.Text.Json.Nodes;
using StandInServer.ReferenceData;

namespace StandInServer
{
    public sealed partial class StandInState
    {
        /// <summary>Measurement units (Seed/ReferenceData/units.json), each a JSON object with its "id" (a GUID) and its other members as seeded.</summary>
        public List<JsonObject> MeasurementUnits { get; private set; } = [];

        /// <summary>Every object of the classifier (Seed/ReferenceData/classifier.json, a tree), with the path of its ancestors from the root.</summary>
        public List<(ClassifierSeed Item, List<ObjectIdentifier> Path)> Classifier { get; } = [];

        partial void LoadReferenceData()
        {
            MeasurementUnits = ReadSeed<List<JsonObject>>("ReferenceData/units.json");
            AddClassifierItems(ReadSeed<List<ClassifierSeed>>("ReferenceData/classifier.json"), []);
        }

        private void AddClassifierItems(List<ClassifierSeed> items, List<ObjectIdentifier> path)
        {
            foreach (var item in items)
            {
                Classifier.Add((item, path));
                AddClassifierItems(item.Children, [.. path, new ObjectIdentifier(item.TypeId, item.ObjectId)]);
            }
        }
    }
}

namespace StandInServer.ReferenceData
{
    /// <summary>An object of the classifier: a catalog, a group of elements or another object ("object"), found by its location.</summary>
    public class ClassifierSeed
    {
        public string Kind { get; set; } = "object";
        public int TypeId { get; set; }
        public int ObjectId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        /// <summary>Absolute codes of the concepts the object realizes.</summary>
        public List<string> Concepts { get; set; } = [];
        /// <summary>Values of attributes the object gives (set-independent-attributes), by attribute name.</summary>
        public Dictionary<string, string> Values { get; set; } = [];
        public List<ClassifierSeed> Children { get; set; } = [];
    }

    public record ObjectIdentifier(int TypeId, int ObjectId);
}
