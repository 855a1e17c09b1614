/*
 * Declares a marker exception that carries no custom message, inner exception or extra data.
 */
using System;

namespace PriveVel
{
    public class FenreRelControllerDataHandler_InvalidDataInFile_Exception : Exception
    {
        public FenreRelControllerDataHandler_InvalidDataInFile_Exception()
        {

        }
    }
}
