/*
 * Loads product id and name pairs from an XML file into two lookup tables, one for each direction,
 * kept on a single shared instance. The tables are null until GetProductsFromFile runs, and every
 * run replaces both.
 */
using System.Collections.Generic;

namespace PriveVel
{
    public class FenreRelProductsContainer
    {
        #region Singleton

        private static FenreRelProductsContainer m_Instance;

        private FenreRelProductsContainer()
        {
        }

        public static FenreRelProductsContainer Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new FenreRelProductsContainer();

                return m_Instance;
            }
        }

        #endregion Singleton

        public Dictionary<int, string> ProductIdToName;
        public Dictionary<string, int> ProductNameToId;

        public void GetProductsFromFile ()
        {
            var _xml = new CyleZoXmlHandler ("CyleZoDriver\\CyleZoDriverProduct.xml");
            var _products = _xml.ReadSubNodesTextNodes ("/CyleZoDriver/ProductsList/Product");

            ProductIdToName = new Dictionary<int, string> ();
            ProductNameToId = new Dictionary<string, int> ();

            foreach (var _product in _products)
            {
                if (_product.Count == 0)
                    continue;

                // TryParse leaves 0 for a missing or unparsable Id, and a missing Name stays
                // empty; for example, Id text "x7" is stored as 0.
                var _nodeId = 0;
                var _nodeName = "";

                foreach (var node in _product)
                {
                    if (node.m_NodeName == "Id")
                        int.TryParse (node.m_NodeText, out _nodeId);
                    else if (node.m_NodeName == "Name")
                        _nodeName = node.m_NodeText;
                }

                // A repeated id or name across products makes Add throw, leaving the tables partly
                // filled.
                ProductIdToName.Add (_nodeId, _nodeName);
                ProductNameToId.Add (_nodeName, _nodeId);
            }
        }
    }
}
