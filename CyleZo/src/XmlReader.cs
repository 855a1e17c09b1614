using System.Collections.Generic;
using System.Xml;

namespace CyleZo
{
    /// <summary>
    /// Reads the program's XML settings and tables. A node is named by its path "Section//Key" and
    /// is looked up anywhere in the file (XPath "//Section//Key"). Every call loads the file again,
    /// so a value written by XmlWriter is seen by the next read.
    /// </summary>
    public static class XmlReader
    {
        /// <summary>
        /// Text of the node at item, or defaultValue when the file has no such node. A missing or
        /// broken file throws.
        /// </summary>
        public static string readNodeValue(string path, string item, string defaultValue)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNode node = doc.SelectSingleNode("//" + item);
            if (node == null)
            {
                return defaultValue;
            }
            return node.InnerText;
        }

        /// <summary>
        /// Parameter.xmlDic becomes the child elements of section, element name to text, in file
        /// order. writeCommand then sends each pair as axis + name + "=" + text. False when the
        /// file has no such section; a missing or broken file throws.
        /// </summary>
        public static bool GetXMLKV(string path, string section)
        {
            ReadSection(path, section, LanleRia.Parameter.xmlDic);
            return LanleRia.Parameter.xmlDic.Count > 0;
        }

        /// <summary>
        /// Parameter.xmlDic2 becomes the child elements of node, element name to text.
        /// </summary>
        public static void ContrastXml(string path, string node)
        {
            ReadSection(path, node, LanleRia.Parameter.xmlDic2);
        }

        /// <summary>
        /// Same as ContrastXml, and also returns the text of the whole node ("" when it is missing).
        /// </summary>
        public static string ContrastXml_(string path, string node)
        {
            return ReadSection(path, node, LanleRia.Parameter.xmlDic2);
        }

        /// <summary>
        /// Matches three values against the node's table, whose entries read "a,b,c". type is the
        /// name of the last matching entry without its first character (entry names cannot start
        /// with a digit, so "T70" gives "70"), or "" when no entry matches.
        /// </summary>
        public static void EstimateType(string path, string node, string a, string b, string c, out string type)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            ReadSection(path, node, table);
            type = "";
            foreach (KeyValuePair<string, string> entry in table)
            {
                if (entry.Value == a + "," + b + "," + c)
                {
                    type = entry.Key.Substring(1);
                }
            }
        }

        /// <summary>
        /// The child elements of the file's root, in file order. The screens take each one's name
        /// as a test step or category.
        /// </summary>
        public static void AddTestitem(string path, out XmlNodeList nodes)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            nodes = doc.DocumentElement.SelectNodes("*");
        }

        /// <summary>
        /// Empties dic, then fills it with the child elements of section (name to text) and returns
        /// the section's text. A missing section leaves dic empty and returns "". An element's name
        /// attribute, where it has one, gives the name an element cannot hold (e.g. "ErrFunOn[20]").
        /// </summary>
        public static string ReadSection(string path, string section, Dictionary<string, string> dic)
        {
            dic.Clear();
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNode node = doc.SelectSingleNode("//" + section);
            if (node == null)
            {
                return "";
            }
            foreach (XmlNode child in node.SelectNodes("*"))
            {
                dic[child.Attributes["name"]?.Value ?? child.Name] = child.InnerText;
            }
            return node.InnerText;
        }
    }
}
