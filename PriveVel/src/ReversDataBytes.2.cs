/*
 * Reverses the byte order of 16-, 32- and 64-bit integers by splitting the value with
 * BitConverter, copying the bytes back to front and reassembling them. For example, 0x01020304
 * becomes 0x04030201, and applying a method twice returns the original value.
 */
namespace PriveVel
  {
  using System;
  public class ReversDataBytes
    {
    //reverse order of bytes in 64-bit integer
    public static Int64 ReverseBytesInt64( Int64 value )
      {
      byte[] intAsBytes = BitConverter.GetBytes( value );
      byte[] valueArr = new byte[ 8 ];

      for( int i = 0 ; i < intAsBytes.Length ; i++ )
        {
        // Byte i takes byte Length - 1 - i, so for four bytes 0 swaps with 3 and 1 with 2.
        valueArr[ i ] = intAsBytes[ intAsBytes.Length - ( i + 1 ) ];
        }

      value = BitConverter.ToInt64( valueArr , 0 );
      return value;
      }
    public static int ReverseBytesInt32( int value )
      {
      byte[] intAsBytes = BitConverter.GetBytes( value );
      byte[] valueArr = new byte[ 4 ];

      for( int i = 0 ; i < intAsBytes.Length ; i++ )
        {
        valueArr[ i ] = intAsBytes[ intAsBytes.Length - ( i + 1 ) ];
        }

      value = BitConverter.ToInt32( valueArr , 0 );
      return value;
      }

    //reverse order of bytes in 2-byte integer
    public static Int16 ReverseBytesInt16( Int16 value )
      {
      byte[] intAsBytes = BitConverter.GetBytes( value );
      byte[] valueArr = new byte[ 2 ];

      for( int i = 0 ; i < intAsBytes.Length ; i++ )
        {
        valueArr[ i ] = intAsBytes[ intAsBytes.Length - ( i + 1 ) ];
        }

      value = BitConverter.ToInt16( valueArr , 0 );
      return value;
      }
    }
  }
