/*
 * Converts between a packed integer CAN description and a ParameterData. Decoding looks the
 * parameter up in FenreRelControllerDataContainer by its code, and encoding is left to
 * FenreRelCanDescriptionBuilder.
 */
using System;
using PriveVel;

namespace OscilloscopeLibrary
{
    public class ParameterCanDescriptionHandler
    {
        public static ParameterData ParameterDataFromCanDescription(int canDescription)
        {
            ParameterData paramData = new ParameterData();

            // The low 9 bits hold the code. For example, 0x00030805 gives code 5, then axis 2
            // ('C') and index 3 below. Unknown codes, and entries with an empty mnemonic, yield
            // null.
            int canCode = (canDescription & 0x1FF);
            if (!FenreRelControllerDataContainer.Instance.CanCodeToData.ContainsKey(canCode))
            {
                return null;
            }
            else
            {
                paramData.ParameterFullData = FenreRelControllerDataContainer.Instance.CanCodeToData[canCode];

                if (paramData.ParameterFullData.Mnemonic == "")
                {
                    return null;
                }
            }

            // Bits 10-12 hold the axis (0-7, mapped to 'A'-'H') and bits 16-27 hold the array
            // index (0-4095); bit 9 and bits 13-15 are ignored.
            int axis = (canDescription >> 10) & 7;
            paramData.ParameterIndex = (canDescription >> 16) & 4095;

            char axisChar = Convert.ToChar(Convert.ToByte('A') + axis);
            paramData.ParameterAxis = axisChar.ToString();
           

            return paramData;
        }

        public static int CanDescriptionFromParameterData(ParameterData parameterData)
        {
            // Returns 0 for exactly the cases the decoder turns into null: no data, or an empty
            // mnemonic.
            if (parameterData == null || parameterData.ParameterFullData == null || parameterData.ParameterFullData.Mnemonic == "")
            {
                return 0;
            }

            return FenreRelCanDescriptionBuilder.GetCanDescription(parameterData.ParameterAxis, parameterData.ParameterFullData.CANCode, parameterData.ParameterFullData.IsArray, parameterData.ParameterIndex);
        }

    }
}
