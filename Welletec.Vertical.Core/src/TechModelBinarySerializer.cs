/*
 * Writes a TechModelDto as a ZIP archive and reads it back, with ZipFileReaderWriter handling the
 * entries inside the archive. The byte-array overloads wrap a MemoryStream and call the stream
 * overloads. Those require a seekable stream, rewind it to the start, and close it when the
 * archive is disposed.
 */
using System.IO.Compression;
using Welletec.Vertical.Core.DataModels;
using Welletec.Vertical.Core.IO;

namespace Welletec.Vertical.Core;

public static class TechModelBinarySerializer
{
    public static byte[] Serialize(TechModelDto model) {
        using(var memoryStream = new MemoryStream()) {
            TechModelBinarySerializer.Serialize(memoryStream, model);
            // This runs only after the inner call has disposed the archive, whose disposal writes
            // the rest of the ZIP. MemoryStream.ToArray still works on the closed stream.
            return memoryStream.ToArray();
        }

    }

    public static void Serialize(Stream stream, TechModelDto model)
    {
        if (!stream.CanWrite)
            throw new ArgumentException(Resources.StreamIsNotAvailableForWriting);

        if (!stream.CanSeek) throw new ArgumentException(Resources.StreamIsNotAvailableForSeeking);
        stream.Seek(0, SeekOrigin.Begin);
        // Truncating removes old content that would otherwise trail after a shorter new archive.
        stream.SetLength(0);
        using (var archive = new ZipArchive(stream, ZipArchiveMode.Create)) {
            using (ZipFileReaderWriter zipFileReaderWriter = new ZipFileReaderWriter(archive)) {
                zipFileReaderWriter.WriteModel(model);
            }
        }
    }

    public static TechModelDto Deserialize(byte[] data) {
        using (var memoryStream = new MemoryStream(data)) {
            return TechModelBinarySerializer.Deserialize(memoryStream);
        }
    }

    public static TechModelDto Deserialize(Stream stream) {
        if (!stream.CanRead)
            throw new ArgumentException(Resources.StreamIsNotAvailableForReading);

        if (!stream.CanSeek)
            throw new ArgumentException(Resources.StreamIsNotAvailableForSeeking);

        stream.Seek(0, SeekOrigin.Begin);

        using (var archive = new ZipArchive(stream, ZipArchiveMode.Read)) {
            using (ZipFileReaderWriter zipFileReaderWriter = new ZipFileReaderWriter(archive)) {
                return zipFileReaderWriter.ReadModel();
            }
        }
    }
}
