using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace PriveVel
{
    /// <summary>
    /// Wraps one XML file: it is loaded once when constructed, read and edited in memory by XPath,
    /// and written back only by SaveXml.
    /// </summary>
    public class CyleZoXmlHandler
    {
        private string m_XmlFilePath;
        private XmlDocument m_XmlDocument = null;

        public class FenreRelXmlHandler_TagNotFound_Exception : System.Exception
        {
            public FenreRelXmlHandler_TagNotFound_Exception(string nodeName) : base(nodeName)
            {
            }

        }

        public class TextNodeData
        {
            public string m_NodeName = null;
            public string m_NodeText = null;

            public TextNodeData()
            {
            }
        }

        //	Class constructor
        public CyleZoXmlHandler(string xmlFilePath)
        {
            m_XmlFilePath = xmlFilePath;
            m_XmlDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            m_XmlDocument.XmlResolver = null;

            // A null, empty or missing path leaves the document empty, so later queries find no
            // nodes.
            OpenXmlDocument(xmlFilePath);
        }

        //	Open an Xml file by reading its content
        //	then loading the file content as an XML document
        private void OpenXmlDocument(string xmlFilePath)
        {
            if (xmlFilePath == null || xmlFilePath == "")
                return;

            //	Is the file existing ?
            if (File.Exists(xmlFilePath) == false)
                return;

            //	First read the file
            string xmlData = GetStrDataFromXmlFile(xmlFilePath);

            //	Second load the file by using the file content,
            //	the previous xml file content is erased.
            if (xmlData != null && xmlData != "")
            {
                // The file is parsed again from its path; the string read before only decides
                // whether it has any content, so a zero-length file leaves the document empty
                // instead of making Load throw.
                m_XmlDocument.Load(xmlFilePath);
            }
        }

        //	Read the string from an Xml file
        private string GetStrDataFromXmlFile(string xmlFilePath)
        {
            if (xmlFilePath == null || xmlFilePath == "")
                return "";

            StreamReader xmlFileToOpen = new StreamReader(xmlFilePath);

            // The buffer is sized in bytes, so a multi-byte encoding fills fewer chars than
            // allocated; the string is only tested for emptiness.
            char[] data = new char[xmlFileToOpen.BaseStream.Length];
            Int32 nbReadData = xmlFileToOpen.Read(data, 0, (Int32)xmlFileToOpen.BaseStream.Length);

            xmlFileToOpen.Close();

            string xmlStrData = new string(data);
            return xmlStrData;
        }

        /// <summary>
        /// Returns one list per node matched by the XPath, each holding the name and text of that
        /// node's leaf child elements. Any error, such as an invalid XPath, returns null instead of
        /// throwing.
        /// </summary>
        public List<List<TextNodeData>> ReadSubNodesTextNodes(string nodeToSearch)
        {
            List<List<TextNodeData>> retNodeDatasList = new List<List<TextNodeData>>();
            try
            {
                XmlNodeList searchedNodes = m_XmlDocument.SelectNodes(nodeToSearch);
                foreach (XmlNode node in searchedNodes)
                {
                    List<TextNodeData> subNodeDatasList = new List<TextNodeData>();
                    XmlNodeList subNodes = node.ChildNodes;
                    foreach (XmlNode subNode in subNodes)
                    {
                        //	Skip nodes with no child
                        if (subNode.FirstChild == null)
                            continue;
                        //	Skip nodes holding sub-elements
                        if (subNode.FirstChild.FirstChild != null)
                            continue;

                        TextNodeData textNodeData = new TextNodeData();
                        textNodeData.m_NodeName = subNode.Name;
                        textNodeData.m_NodeText = subNode.InnerText;

                        subNodeDatasList.Add(textNodeData);
                    }
                    retNodeDatasList.Add(subNodeDatasList);
                }
            }
            catch (Exception)
            {
                //	Xml read problem, we'll use default provided values.
                return null;
            }
            return retNodeDatasList;
        }

        public XmlNode GetFileXmlData()
        {
            // The first child may be the XML declaration rather than the root element.
            XmlNode retXmlNodes = m_XmlDocument.FirstChild;;

            return retXmlNodes;
        }

        public XmlNodeList GetXmlNodeByName(string nodeName)
        {
            XmlNodeList retXmlNodes = m_XmlDocument.SelectNodes(nodeName);

            return retXmlNodes;
        }

        public void CreateNewNode(string nodeName, string nodeText)
        {
            if (nodeName == null)
                throw new ArgumentNullException("nodeName");
            if (nodeName == "")
                throw new ArgumentException("nodeName");
            if (nodeText == null)
                throw new ArgumentNullException("nodeText");
            if (nodeText == "")
                throw new ArgumentException("nodeText");

            //	we want only the last child element so let's find the last /.
            int subStrPos = nodeName.LastIndexOf("/");
            if (subStrPos >= 0)
            {
                nodeName = nodeName.Substring(subStrPos + 1);
            }

            //Create a new element node. 
            XmlNode NewElem = m_XmlDocument.CreateElement(nodeName);
            NewElem.InnerText = nodeText;

            XmlNode ParentNode = null;
            if (m_XmlDocument.DocumentElement != null)
            {
                // The new element always goes under the root element, after any leading
                // declaration or comment.
                if (m_XmlDocument.ChildNodes[0].GetType().Name == "XmlDeclaration")
                {
                    ParentNode = m_XmlDocument.DocumentElement;
                }
                else
                {
                    ParentNode = m_XmlDocument.DocumentElement;
                }

            }
            else
            {
                // On an empty document the new element becomes the root, and later calls append
                // under it.
                ParentNode = m_XmlDocument;
            }

            ParentNode.AppendChild(NewElem);
        }

        public void WriteNodeText(string nodeName, string nodeText, bool createIfDontExist)
        {
            if (nodeName == null)
                throw new ArgumentNullException("nodeName");
            if (nodeName == "")
                throw new ArgumentException("nodeName");
            if (nodeText == null)
                throw new ArgumentNullException("nodeText");
            if (nodeText == "")
                throw new ArgumentException("nodeText");

            // Only the first match is changed; other matches keep their text.
            XmlNodeList NodeList = m_XmlDocument.SelectNodes(nodeName);
            if (NodeList.Count == 0)
            {
                if (createIfDontExist == false)
                    throw new FenreRelXmlHandler_TagNotFound_Exception(nodeName);

                // The created node lands under the root whatever path was asked for, so the same
                // path may still not match it afterwards.
                CreateNewNode(nodeName, nodeText);
            }
            else
                NodeList[0].InnerText = nodeText;
        }

        //	Return the text of the desired node, based on the node name
        //	If the node doesn't exist, an exception will be raised
        public string ReadTextNode(string nodeName)
        {
            if (nodeName == null)
                throw new ArgumentNullException("nodeName");
            if (nodeName == "")
                throw new ArgumentException("nodeName");

            XmlNodeList NodeList = m_XmlDocument.SelectNodes(nodeName);
            if (NodeList.Count == 0)
            {
                throw new FenreRelXmlHandler_TagNotFound_Exception(nodeName);
            }

            // InnerText joins the text of all descendants, not just a direct text node.
            return NodeList[0].InnerText;
        }

        public void SaveXml()
        {
            Boolean fileClosed = false;
            int attempts = 0;
            // IOException is retried after a short pause, a bounded number of times, then rethrown;
            // a missing directory and any other exception propagate at once.
            while (!fileClosed)
            {
                try
                {
                    m_XmlDocument.Save(m_XmlFilePath);
                    fileClosed = true;
                }
                catch (System.IO.DirectoryNotFoundException)
                {
                    throw;
                }
                catch (System.IO.IOException)
                {
                    //	Retry for a while until we can access the desired file.
                    //I'm waiting for others tasks to close the xml file ...
                    attempts++;
                    if (attempts >= 50)
                        throw;
                    Thread.Sleep(100);
                    continue;
                }
            }
        }

    }

}
