using System;

namespace PriveVel
{
    public class FenreRelCanDescriptionBuilder
    {
        /// <summary>
        /// Packs CAN code into bits 0-9, axis into bits 10-11 and array index from bit 16. Example:
        /// axis "B", code 5, index 3 gives 5 + 1024 + 196608 = 197637.
        /// </summary>
        public static int GetCanDescription(string axisLeter, int CANCode, FenreRelControllerData.BoolData isArray, int index)
        {
            //can code is the lower 10 bits
            int canDescription = CANCode;

            int dataToConvert;
            int bitShiftResult;

            //the axis is tagged with 2 bits at location 10 to 11
            //the is offset is 10 bits to the left                        
            if (axisLeter == "")
            {
                dataToConvert = 0;
            }
            else
            {
                // Only the first letter counts, case-insensitively, as an offset from 'A'. Only
                // A-D fit the two axis bits, so "E" adds 4096.
                dataToConvert = System.Convert.ToByte(axisLeter.ToUpper()[0]) - System.Convert.ToByte('A');            
            }
            bitShiftResult = dataToConvert << 10;
            canDescription += bitShiftResult;

            //if this is not an array we are done
            if (isArray == FenreRelControllerData.BoolData.False)
            {
                return canDescription;
            }

            //if this is an array we need to add the index from location 16 up            
            bitShiftResult = index << 16;
            canDescription += bitShiftResult;                       

            return canDescription;
        }

        /// <summary>
        /// Inverse of GetCanDescription: 197637 gives code 5, axis "B", index 3. The mask limits
        /// axis to A-D, and bits 12-15 are ignored.
        /// </summary>
        public static void GetParameterFromCanDescription(System.Int32 canDescription, out System.Int32 canCode, out string axis, out System.Int32 arrayIndex)
        {
            int code = canDescription & 1023;

            canCode = code;

            int axisIndex = canDescription >> 10;
            axisIndex &= 3;

            int A_code = System.Convert.ToInt32('A');
            axis = System.Convert.ToChar(A_code + axisIndex).ToString();

            arrayIndex = canDescription >> 16;
        }
    }
}
