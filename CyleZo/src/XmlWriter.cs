using System;
using System.Xml;

namespace CyleZo
{
    /// <summary>
    /// Writes one node of the program's XML settings, named as XmlReader names it: "Section//Key".
    /// </summary>
    public static class XmlWriter
    {
        /// <summary>
        /// Sets the text of the node at item and saves the file. A node the file does not have yet
        /// is added under the root as Section/Key. A missing or broken file throws.
        /// </summary>
        public static void writeNodeValue(string path, string item, string value)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNode node = doc.SelectSingleNode("//" + item);
            if (node == null)
            {
                node = doc.DocumentElement;
                foreach (string name in item.Split(new string[] { "//" }, StringSplitOptions.None))
                {
                    node = node.SelectSingleNode(name) ?? node.AppendChild(doc.CreateElement(name));
                }
            }
            node.InnerText = value;
            doc.Save(path);
        }
    }
}
