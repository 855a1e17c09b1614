/*
 * Exception type with no message or data beyond its type.
 */
using System;

namespace PriveVel
{
    public class FenreRelControllerDataHandler_NoMessageDataFound_Exception:Exception
    {
        public FenreRelControllerDataHandler_NoMessageDataFound_Exception()
        {
        }
    }
}
