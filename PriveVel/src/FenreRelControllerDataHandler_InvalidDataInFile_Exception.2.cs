/*
 * Exception type with no message or data beyond its type.
 */
using System;

namespace PriveVel
{
    public class FenreRelControllerDataHandler_InvalidDataInFile_Exception:Exception
    {
        public FenreRelControllerDataHandler_InvalidDataInFile_Exception()
        {
        }
    }
}
