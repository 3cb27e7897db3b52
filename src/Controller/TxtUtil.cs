using System;
using System.Buffers.Binary;
using System.Text;

namespace Controller
{
    /// <summary>
    /// Byte conversions for the TXT protocol, which is little-endian.
    /// </summary>
    public static class TxtUtil
    {
        /// <summary>
        /// The unsigned 32-bit id in bytes 0-3.
        /// </summary>
        public static long ByteArray2long(byte[] bytes)
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(bytes);
        }

        public static byte[] Long2ByteArray(long value)
        {
            return ToByteArray((uint)value);
        }

        public static byte[] ToByteArray(uint value)
        {
            byte[] bytes = new byte[4];
            BinaryPrimitives.WriteUInt32LittleEndian(bytes, value);
            return bytes;
        }

        /// <summary>
        /// An int is sent as int16.
        /// </summary>
        public static byte[] ToByteArray(int value)
        {
            byte[] bytes = new byte[2];
            BinaryPrimitives.WriteInt16LittleEndian(bytes, (short)value);
            return bytes;
        }

        /// <summary>
        /// A bool is sent as int16, true as 1.
        /// </summary>
        public static byte[] ToByteArray(bool value)
        {
            return ToByteArray(value ? 1 : 0);
        }

        public static byte[] ToByteArray(string value)
        {
            return Encoding.ASCII.GetBytes(value);
        }

        public static void CopyTo(byte[] target, byte[] source, int offset)
        {
            Array.Copy(source, 0, target, offset, source.Length);
        }

        /// <summary>
        /// Puts source at the start of target, which keeps its length.
        /// </summary>
        public static void FillByteArray(ref byte[] target, byte[] source)
        {
            Array.Copy(source, target, Math.Min(source.Length, target.Length));
        }

        public static byte[] ConcatToEnd(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            CopyTo(result, first, 0);
            CopyTo(result, second, first.Length);
            return result;
        }
    }
}
