/*
 * Declares an empty class with default internal access and no members.
 */
namespace PriveVel
{
    using System.Reflection.Emit;

    class Parameters
    {

    }
}
