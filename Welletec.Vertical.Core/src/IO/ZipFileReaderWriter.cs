/*
 * Stores a TechModelDto in a ZipArchive as two entries: the model serialized to JSON, and the
 * script assembly bytes written raw beside it. ReadModel joins them back, ReadModelVersion parses
 * only the version property of the JSON, and WriteModel creates both entries. Both readers open
 * the model entry through OpenEntry, so a missing model entry raises InvalidDataException, while a
 * missing assembly entry is not an error.
 */
using System.IO.Compression;
using System.Text.Json;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.IO
{
    /// <summary>
    /// Чтение и запись данных модели в zip-архив: модель в JSON (model.json) и сборка скриптов
    /// отдельной записью (scripts.dll).
    /// </summary>
    internal class ZipFileReaderWriter : DataReaderWriter<ZipArchive>
    {
        private const string MODEL_ENTRY = "model.json";

        private const string ASSEMBLY_ENTRY = "scripts.dll";

        public ZipFileReaderWriter(ZipArchive repository) : base(repository)
        {
        }

        public override TechModelDto ReadModel()
        {
            using var stream = OpenEntry(MODEL_ENTRY);
            // A JSON literal null deserializes to null and is reported the same way as a missing
            // entry.
            var model = JsonSerializer.Deserialize<TechModelDto>(stream) ?? throw new InvalidDataException(string.Format(Resources.DataStorageNotFound, MODEL_ENTRY));
            // The assembly is not part of the JSON; a model stored without one keeps it null.
            var assemblyEntry = Repository.GetEntry(ASSEMBLY_ENTRY);
            if (assemblyEntry != null)
            {
                using var assemblyStream = assemblyEntry.Open();
                using var memoryStream = new MemoryStream();
                // Copying through a MemoryStream yields an array of exactly the bytes read from
                // the entry, whatever their compressed size.
                assemblyStream.CopyTo(memoryStream);
                model.Assembly = memoryStream.ToArray();
            }
            return model;
        }

        public override TechVersionInfo ReadModelVersion()
        {
            using var stream = OpenEntry(MODEL_ENTRY);
            using var document = JsonDocument.Parse(stream);
            // TryGetProperty matches case-sensitively, so only the lowercase version key counts.
            if (!document.RootElement.TryGetProperty("version", out var version))
                throw new InvalidDataException(Resources.VersionDataNotFound);
            return new TechVersionInfo(version.Deserialize<TechVersionInfoDto>()!);
        }

        public override void WriteModel(TechModelDto model)
        {
            // The block closes the model entry before the assembly entry is created, since an
            // archive in create mode allows only one entry open for writing at a time.
            using (var stream = Repository.CreateEntry(MODEL_ENTRY).Open())
            {
                JsonSerializer.Serialize(stream, model);
            }
            if (model.Assembly != null)
            {
                using var stream = Repository.CreateEntry(ASSEMBLY_ENTRY).Open();
                stream.Write(model.Assembly, 0, model.Assembly.Length);
            }
        }

        private Stream OpenEntry(string name)
        {
            var entry = Repository.GetEntry(name) ?? throw new InvalidDataException(string.Format(Resources.DataStorageNotFound, name));
            return entry.Open();
        }
    }
}
