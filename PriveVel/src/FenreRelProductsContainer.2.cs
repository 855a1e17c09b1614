/*
 * Keeps one lazily created shared instance that loads product id/name pairs from a fixed XML file
 * into two lookup dictionaries. GetProductsFromFile reads the text children of each Product
 * element through CyleZoXmlHandler and fills both maps in step, so the dictionaries stay null
 * until it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriveVel 
{
	//	Singleton
    public class FenreRelProductsContainer
    {
        private static FenreRelProductsContainer m_Instance = null;

        //	Product (for example 10006, 10007 etc) to product name (ADS, ADM)
        // from xml file
        public Dictionary<int, string> ProductIdToName;

        //	Product name to product Id in xml file
        public Dictionary<string, int> ProductNameToId;

        private FenreRelProductsContainer()
        {
        }

        public static FenreRelProductsContainer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FenreRelProductsContainer();
                }
                return m_Instance;
            }
        }

        //	Read products ID and name
        public void GetProductsFromFile()
        {
            // Relative path with a backslash separator, resolved against the process's current
            // directory.
            string xmlFileName = "CyleZoDriver\\CyleZoDriverProduct.xml";
            CyleZoXmlHandler ProductXml = new CyleZoXmlHandler(xmlFileName);

            //	Get all products from xml file
            List<List<CyleZoXmlHandler.TextNodeData>> productList = ProductXml.ReadSubNodesTextNodes("/CyleZoDriver/ProductsList/Product");

            //	Build product id/name dictionnary
            ProductIdToName = new Dictionary<int, string>();
            // Both maps are replaced on each call, so a reload drops every earlier entry.
            ProductNameToId = new Dictionary<string, int>();
            foreach (List<CyleZoXmlHandler.TextNodeData> product in productList)
            {
                // A Product element with no text-only children gives an empty list and adds no
                // entry.
                if (product.Count == 0)
                    continue;

                // A product with no Id, or whose Id text fails to parse, is stored under 0; one
                // with no Name gets the empty string.
                int ProductId = 0;
                string ProductName = "";
                foreach (CyleZoXmlHandler.TextNodeData productData in product)
                {
                    if( productData.m_NodeName == "Id" )
                    {
                        Int32.TryParse(productData.m_NodeText, out ProductId);
                    }
                    else if( productData.m_NodeName == "Name" )
                    {
                        ProductName = productData.m_NodeText;
                    }
                }
                // Dictionary.Add throws ArgumentException on a repeated key, so two products
                // sharing an Id or a Name stop the load there.
                ProductIdToName.Add(ProductId, ProductName);
                ProductNameToId.Add(ProductName, ProductId);
            }

        }
    }
}
