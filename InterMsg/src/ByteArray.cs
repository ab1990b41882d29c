using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace InterMsg
{
    /// <summary>
    /// A message to or from the game server. Its body is the message id and then the fields, each
    /// int as 4 bytes big-endian and each string as its UTF-8 byte count (an int) and the bytes.
    /// On the wire a frame is the body's length (an int) and then the body.
    /// </summary>
    public class ByteArray
    {
        private MemoryStream mStream;

        public ByteArray()
        {
            mStream = new MemoryStream();
        }

        /// <summary>Reads a received body from its start.</summary>
        public ByteArray(byte[] bytes)
        {
            mStream = new MemoryStream(bytes);
        }

        public void writeInt(int value)
        {
            mStream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        public int readInt()
        {
            byte[] b = readBytes(4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        public void writeUTF(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            writeInt(bytes.Length);
            mStream.Write(bytes, 0, bytes.Length);
        }

        public string readUTF()
        {
            return Encoding.UTF8.GetString(readBytes(readInt()));
        }

        private byte[] readBytes(int count)
        {
            byte[] bytes = new byte[count];
            if (mStream.Read(bytes, 0, count) < count)
                throw new EndOfStreamException("ByteArray: message too short");
            return bytes;
        }

        /// <summary>The frame to send: the body's length, then the body.</summary>
        public byte[] ToFrame()
        {
            ByteArray frame = new ByteArray();
            frame.writeInt((int)mStream.Length);
            mStream.WriteTo(frame.mStream);
            return frame.mStream.ToArray();
        }

        /// <summary>
        /// Reads one whole frame and returns its body. read(n) returns exactly n bytes, or null
        /// when the connection has ended; then the result is null too.
        /// </summary>
        public static byte[] ReadFrame(Func<int, byte[]> read)
        {
            byte[] head = read(4);
            if (head == null)
                return null;
            return read(new ByteArray(head).readInt());
        }

        /// <summary>The same from a stream (the server's end of the connection).</summary>
        public static byte[] ReadFrame(Stream stream)
        {
            return ReadFrame(delegate(int count)
            {
                byte[] bytes = new byte[count];
                for (int got = 0, n; got < count; got += n)
                {
                    n = stream.Read(bytes, got, count - got);
                    if (n <= 0)
                        return null;
                }
                return bytes;
            });
        }

        /// <summary>
        /// Inflates zipped bytes. noHeader false reads the zlib format (header and checksum),
        /// true reads raw deflate data.
        /// </summary>
        public static byte[] ZOutput(byte[] bytes, bool noHeader)
        {
            Stream input = new MemoryStream(bytes);
            Stream inflater = noHeader ? (Stream)new DeflateStream(input, CompressionMode.Decompress) : new ZLibStream(input, CompressionMode.Decompress);
            MemoryStream output = new MemoryStream();
            inflater.CopyTo(output);
            return output.ToArray();
        }
    }
}
