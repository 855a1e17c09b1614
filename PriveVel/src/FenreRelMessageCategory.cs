/*
 * Pairs a category name with its message strings; ToString yields only the name.
 */
using System.Collections.Generic;

namespace PriveVel
{
    public class FenreRelMessageCategory
    {
        public string CategoryName;
        public List<string> MessagesList;

        public override string ToString()
        {
            return CategoryName;
        }
    }
}
