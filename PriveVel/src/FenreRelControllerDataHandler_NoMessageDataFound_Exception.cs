/*
 * Declares an exception with just a parameterless constructor, so callers can signal it only by
 * type.
 */
using System;

namespace PriveVel
{
    public class FenreRelControllerDataHandler_NoMessageDataFound_Exception : Exception
    {
        public FenreRelControllerDataHandler_NoMessageDataFound_Exception()
        {

        }
    }
}
