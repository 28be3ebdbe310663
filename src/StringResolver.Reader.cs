using System.IO;

internal static partial class StringResolver
{
    private sealed partial class ResourceStreamReader
    {
        internal Stream iy()
        {
            return stream;
        }

        internal void iz()
        {
            stream.Close();
        }

        /// <summary>
        /// Reads a little-endian short.
        /// </summary>
        internal short kj()
        {
            stream.Read(buffer, 0, 2);
            return (short)(buffer[0] | (buffer[1] << 8));
        }

        /// <summary>
        /// Reads a little-endian int.
        /// </summary>
        internal int kk()
        {
            stream.Read(buffer, 0, 4);
            return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
        }

        internal byte[] km(int count)
        {
            byte[] data = new byte[count];
            stream.Read(data, 0, count);
            return data;
        }
    }
}
