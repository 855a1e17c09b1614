/*
 * Swaps the byte order of 16-, 32- and 64-bit integers by reversing the BitConverter byte array
 * and reading it back. The round trip uses the same machine order both ways, so the result is a
 * pure swap: Int32 1 becomes 16777216, and Int16 258 (0x0102) becomes 513 (0x0201).
 */
using System;
using System.Text;

namespace PriveVel
{
    public class ReversDataBytes
    {
        public static Int64 ReverseBytesInt64(Int64 value)
        {
            byte[] dataBytes;

            dataBytes = BitConverter.GetBytes(value);            

            byte[] reverseDatabytes = new byte[dataBytes.Length];
            // Index i takes the byte from the opposite end; with 4 bytes, position 0 gets byte 3.
            for (int i = 0; i < dataBytes.Length; i++)
            {
                reverseDatabytes[i] = dataBytes[dataBytes.Length-(i+1)];
            }
            
            return BitConverter.ToInt64(reverseDatabytes,0);
        }
        public static Int32 ReverseBytesInt32(Int32 value)
        {
            byte[] dataBytes;

            dataBytes = BitConverter.GetBytes(value);

            byte[] reverseDatabytes = new byte[dataBytes.Length];
            for (int i = 0; i < dataBytes.Length; i++)
            {
                reverseDatabytes[i] = dataBytes[dataBytes.Length - (i + 1)];
            }

            return BitConverter.ToInt32(reverseDatabytes, 0);
        }
        public static Int16 ReverseBytesInt16(Int16 value)
        {
            byte[] dataBytes;

            dataBytes = BitConverter.GetBytes(value);

            byte[] reverseDatabytes = new byte[dataBytes.Length];
            for (int i = 0; i < dataBytes.Length; i++)
            {
                reverseDatabytes[i] = dataBytes[dataBytes.Length - (i + 1)];
            }

            return BitConverter.ToInt16(reverseDatabytes, 0);
        }
    }
}
