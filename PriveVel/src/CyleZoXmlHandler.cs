using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PriveVel
{
    public class CyleZoXmlHandler
    {
        #region Structures

        /// <summary>
        /// Contains contents of a single text node.
        /// </summary>
        public class TextNodeData
        {
            /// <summary>
            /// Sets the name of the node.
            /// </summary>
            public String m_NodeName;

            /// <summary>
            /// Sets the text of the node.
            /// </summary>
            public String m_NodeText;
        }

        #endregion Structures

        private XmlDocument m_XmlDocument;
        private string m_XmlFilePath;

        /// <summary>
        /// Creates a handler to easily manage xml files.
        /// </summary>
        /// <param name="xmlFilePath">Path to Xml file to be opned and managed.</param>
        public CyleZoXmlHandler (string xmlFilePath)
        {
            m_XmlFilePath = xmlFilePath;
            m_XmlDocument = new XmlDocument ();
            // Without a resolver, DTDs and external entities named in the file are not fetched
            // while loading.
            m_XmlDocument.XmlResolver = null;
            OpenXmlDocument (xmlFilePath);
        }

        /// <summary>
        /// Opens an Xml.
        /// </summary>
        /// <param name="xmlFilePath">Path to xml file to be open.</param>
        private void OpenXmlDocument (string xmlFilePath)
        {
            if (xmlFilePath == null || xmlFilePath == "")
            {
                return;
            }

            // A missing file, an empty path or an empty file leaves the document empty without an
            // error. Reads then find nothing, and the first created node becomes the root.
            if (File.Exists (xmlFilePath))
            {
                // The text is read only to test for emptiness; Load parses the file again.
                string data = GetStrDataFromXmlFile (xmlFilePath);
                if (data != null && data != "")
                {
                    m_XmlDocument.Load (xmlFilePath);
                }
            }
        }

        /// <summary>
        /// Reads the text from within an xml, and returns it as a string.
        /// </summary>
        /// <param name="xmlFilePath">Path to xml file to be read from.</param>
        /// <returns>All the xml's text.</returns>
        private string GetStrDataFromXmlFile (string xmlFilePath)
        {
            if (xmlFilePath == null || xmlFilePath == "")
            {
                return "";
            }

            var _reader = new StreamReader (xmlFilePath);
            var _buffer = new char[_reader.BaseStream.Length];
            _reader.Read (_buffer, 0, (int)_reader.BaseStream.Length);
            _reader.Close ();
            return new string (_buffer);
        }

        /// <summary>
        /// Reads all the text node of all specified node's child.
        /// </summary>
        /// <param name="nodeToSearch">Name of the node to read from.</param>
        /// <returns></returns>
        public List<List<TextNodeData>> ReadSubNodesTextNodes (string nodeToSearch)
        {
            var _returnList = new List<List<TextNodeData>> ();
            try
            {
                var _nodelist = m_XmlDocument.SelectNodes (nodeToSearch);

                foreach (XmlNode parentNode in _nodelist)
                {
                    var _textNodesList = new List<TextNodeData> ();

                    foreach (XmlNode childNode in parentNode.ChildNodes)
                    {
                        // Only leaf elements that hold text are kept. Empty children and children
                        // with nested elements are skipped: <Id>3</Id> passes,
                        // <Group><Id>3</Id></Group> does not.
                        if (childNode.FirstChild != null && childNode.FirstChild.FirstChild == null)
                        {
                            var _textNodeData = new TextNodeData ();
                            _textNodeData.m_NodeName = childNode.Name;
                            _textNodeData.m_NodeText = childNode.InnerText;

                            _textNodesList.Add (_textNodeData);
                        }
                    }

                    // Added even when empty, so the outer list has one entry per matched node.
                    _returnList.Add (_textNodesList);
                }
            }
            catch (Exception)
            {
                // Any failure, such as an invalid XPath, returns null rather than an empty list,
                // so callers must check for null.
                return null;
            }

            return _returnList;
        }

        /// <summary>
        /// Returns the first node in a node tree.
        /// </summary>
        /// <returns></returns>
        public XmlNode GetFileXmlData ()
        {
            // This may be the XML declaration rather than the root element, and it is null for an
            // empty document.
            return m_XmlDocument.FirstChild;
        }

        /// <summary>
        /// Returns all the specified node's children.
        /// </summary>
        /// <param name="nodeName">Specified node's name.</param>
        /// <returns></returns>
        public XmlNodeList GetXmlNodeByName (string nodeName)
        {
            return m_XmlDocument.SelectNodes (nodeName);
        }

        /// <summary>
        /// Creates a new node in the xml file.
        /// </summary>
        /// <param name="nodeName">Name of the node to be created.</param>
        /// <param name="nodeText">Text of the node to be created.</param>
        public void CreateNewNode (string nodeName, string nodeText)
        {
            if (nodeName == null)
                throw new ArgumentNullException ("nodeName");

            if (nodeName == "")
                throw new ArgumentException ("nodeName");

            if (nodeText == null)
                throw new ArgumentNullException ("nodeText");

            if (nodeText == "")
                throw new ArgumentException ("nodeText");

            // Only the part up to the first '/' is dropped. "Root/Item" gives "Item", but "A/B/C"
            // leaves "B/C", which CreateElement rejects.
            var _indexOfSlash = nodeName.IndexOf ("/");

            if (_indexOfSlash >= 0)
                nodeName = nodeName.Substring (_indexOfSlash + 1);

            //Setup elements to add to file.
            var _node = m_XmlDocument.CreateElement (nodeName);
            _node.InnerText = nodeText;

            XmlNode _rootNode = null;

            if (m_XmlDocument.DocumentElement != null)
            {
                // The new element always goes under the root element, after any leading
                // declaration, whatever parent the path named.
                if (m_XmlDocument.ChildNodes[0].GetType ().Name == "XmlDeclaration")
                {
                    _rootNode = m_XmlDocument.DocumentElement;
                }
                else
                {
                    _rootNode = m_XmlDocument.DocumentElement;
                }
            }
            else
                _rootNode = m_XmlDocument;

            _rootNode.AppendChild (_node);
        }

        /// <summary>
        /// Sets the text of an existing node.
        /// </summary>
        /// <param name="nodeName">Name of the node to set the text of.</param>
        /// <param name="nodeText">Text of the node to set.</param>
        /// <param name="createIfDontExist">Flag to specify to create a new node with the <c>nodeText</c> and <c>nodeName</c> specified if it doesn't exist.</param>
        public void WriteNodeText (string nodeName, string nodeText, bool createIfDontExist)
        {
            if (nodeName == null)
                throw new ArgumentNullException ("nodeName");

            if (nodeName == "")
                throw new ArgumentException ("nodeName");

            if (nodeText == null)
                throw new ArgumentNullException ("nodeText");

            // Empty text is rejected, so a node cannot be cleared through this method.
            if (nodeText == "")
                throw new ArgumentException ("nodeText");

            // nodeName is an XPath expression, and only the first match is updated.
            var _xmlDocNodes = m_XmlDocument.SelectNodes (nodeName);

            if (_xmlDocNodes.Count == 0)
            {
                if (!createIfDontExist)
                    throw new FenreRelXmlHandler_TagNotFound_Exception (nodeName);

                CreateNewNode (nodeName, nodeText);
                return;
            }

            _xmlDocNodes[0].InnerText = nodeText;
        }

        /// <summary>
        /// Reads the text of an existing node.
        /// </summary>
        /// <param name="nodeName">Name of the node to read from.</param>
        /// <returns>Node's text.</returns>
        public string ReadTextNode (string nodeName)
        {
            if (nodeName == null)
                throw new ArgumentNullException ("nodeName");

            if (nodeName == "")
                throw new ArgumentException ("nodeName");

            var _nodes = m_XmlDocument.SelectNodes (nodeName);

            if (_nodes.Count == 0)
                throw new FenreRelXmlHandler_TagNotFound_Exception (nodeName);

            // InnerText joins the text of all descendants of the first match.
            return _nodes[0].InnerText;
        }

        /// <summary>
        /// Saves all new and modified changes on the xml file.
        /// </summary>
        public void SaveXml ()
        {
            var _unsaved = true;
            var _attempts = 0;

            // An IOException from Save, for example while another task holds the file, is retried
            // after a short pause, a bounded number of times, then passed on to the caller; a
            // missing directory and other exceptions propagate at once.
            while (_unsaved)
            {
                try
                {
                    m_XmlDocument.Save (m_XmlFilePath);
                }
                catch (DirectoryNotFoundException)
                {
                    throw;
                }
                catch (IOException)
                {
                    if (++_attempts >= 50)
                        throw;
                    System.Threading.Thread.Sleep (100);
                    continue;
                }
                _unsaved = false;
            }
        }

        #region Exceptions

        /// <summary>
        /// Raised when a node is not able to be retreived by node name.
        /// </summary>
        public class FenreRelXmlHandler_TagNotFound_Exception : Exception
        {
            public FenreRelXmlHandler_TagNotFound_Exception (string nodeName)
                : base (nodeName)
            {
            }
        }

        #endregion Exceptions
    }
}
