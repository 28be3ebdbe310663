/*
 * Wraps a stream with reads of little-endian integers and raw byte blocks.
 */
using System.IO;

internal static partial class StringResolver
{
    private sealed partial class ResourceStreamReader
    {
        internal Stream BaseStream()
        {
            return stream;
        }

        internal void Close()
        {
            stream.Close();
        }

        /// <summary>
        /// Reads a little-endian short.
        /// </summary>
        internal short ReadInt16()
        {
            stream.Read(buffer, 0, 2);
            // Bytes 0x34 then 0x12 give 0x1234; the short cast keeps the sign, so FF FF gives -1.
            return (short)(buffer[0] | (buffer[1] << 8));
        }

        /// <summary>
        /// Reads a little-endian int.
        /// </summary>
        internal int ReadInt32()
        {
            stream.Read(buffer, 0, 4);
            // The last byte shifted by 24 sets the sign bit, so bytes 00 00 00 80 read as
            // int.MinValue.
            return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
        }

        internal byte[] ReadBytes(int count)
        {
            byte[] data = new byte[count];
            stream.Read(data, 0, count);
            return data;
        }
    }
}
