/*
 * Packs a CAN code, an axis letter and an array index into one int and splits such an int back
 * apart: the code sits in the low 10 bits, the axis (A = 0) from bit 10, and the index from bit
 * 16.
 */
using System;


namespace PriveVel
  {
  public class FenreRelCanDescriptionBuilder
    {
    public static int GetCanDescription( string axisLeter , int CANCode , FenreRelControllerData.BoolData isArray , int index )
      {
      int canDescription = CANCode;
      int axisIndex = 0;
      if( axisLeter != "" )
        {
        // Only the first letter counts, upper-cased, so "b" gives 1 and adds 1024.
        axisIndex = Convert.ToByte( axisLeter.ToUpper()[ 0 ] ) - Convert.ToByte( 'A' );
        }
      int temp = axisIndex << 10;
      canDescription += temp;

      // Only False skips the index; NA still adds it.
      if( isArray == FenreRelControllerData.BoolData.False )
        {
        return canDescription;
        }

      temp = index << 16;
      canDescription += temp;

      return canDescription;
      }

    public static void GetParameterFromCanDescription( int canDescription , out int canCode , out string axis , out int arrayIndex )
      {
      canCode = canDescription & 1023;
      int axisIndex = canDescription >> 10;
      // Only two axis bits are read back, so just A to D decode.
      axisIndex &= 3;

      int intValueOfA = Convert.ToInt32( 'A' );
      axis = Convert.ToChar( intValueOfA + axisIndex ).ToString();

      arrayIndex = canDescription >> 16;
      }
    }
  }
