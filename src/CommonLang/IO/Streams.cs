/*
 * Writes and reads 32-bit integers as 4-byte little-endian groups over a Stream, so values that
 * OutputStream.PutS32 writes come back unchanged from InputStream.GetS32 when read in the same
 * order.
 */
using System.Buffers.Binary;
using System.IO;

namespace CommonLang.IO
{
    public interface IOutputStream
    {
        void PutS32(int value);
    }

    public interface IInputStream
    {
        int GetS32();
    }

    /// <summary>
    /// Writes each value as 4 bytes, little-endian.
    /// </summary>
    public class OutputStream : IOutputStream
    {
        readonly Stream mStream;

        public OutputStream(Stream stream)
        {
            mStream = stream;
        }

        public void PutS32(int value)
        {
            byte[] data = new byte[4];
            // The byte order is fixed rather than taken from the machine, so the bytes read the
            // same on any platform.
            BinaryPrimitives.WriteInt32LittleEndian(data, value);
            mStream.Write(data, 0, 4);
        }
    }

    /// <summary>
    /// Reads back what OutputStream wrote; a short stream throws EndOfStreamException.
    /// </summary>
    public class InputStream : IInputStream
    {
        readonly Stream mStream;

        public InputStream(Stream stream)
        {
            mStream = stream;
        }

        public int GetS32()
        {
            byte[] data = new byte[4];
            mStream.ReadExactly(data, 0, 4);
            // Decodes with the same byte order that PutS32 writes.
            return BinaryPrimitives.ReadInt32LittleEndian(data);
        }
    }
}
