/*
 * Declares an exception type whose only constructor takes no arguments and sets nothing.
 */
using System;

namespace PriveVel
{
    public class FenreRelControllerDataHandler_NoCommunication_Exception : Exception
    {
        public FenreRelControllerDataHandler_NoCommunication_Exception()
        {

        }
    }
}
