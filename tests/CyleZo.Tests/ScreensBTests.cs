using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CyleZo;
using Xunit;

namespace CyleZo.Tests
{
    // The drive screens (motor, encoder, I/O, PID, current loop, safety, motion test, parameters) are WPF windows,
    // and their services reach the drive through LanleRia.Parameter or BelviVo.Services, which name WPF types; the
    // part that runs under Mono is the XML flattening the parameter-set window reads its lists with.
    public class ScreensBTests
    {
        private static Dictionary<string, string> Flatten(string xml)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            MotionGeneralServices.GetElements(XElement.Parse(xml).Elements(), dict, "Left");
            return dict;
        }

        // Leaves at any depth become name -> text, in document order; elements with children add nothing themselves.
        [Fact]
        public void GetElementsFlattensLeavesInOrder()
        {
            Dictionary<string, string> dict = Flatten("<r><b>1</b><c><d>2</d><e><f>3</f></e></c><g/></r>");

            Assert.Equal(new[] { "b", "d", "f", "g" }, dict.Keys.ToArray());
            Assert.Equal(new[] { "1", "2", "3", "" }, dict.Values.ToArray());
        }

        // Keys are bare leaf names: the same name under two parents, or one already in the dictionary, throws.
        [Fact]
        public void GetElementsRejectsARepeatedLeafName()
        {
            Assert.Throws<ArgumentException>(() => Flatten("<r><a><x>1</x></a><b><x>2</x></b></r>"));

            Dictionary<string, string> dict = new Dictionary<string, string> { { "x", "0" } };
            Assert.Throws<ArgumentException>(() => MotionGeneralServices.GetElements(XElement.Parse("<r><x>1</x></r>").Elements(), dict, "Left"));
        }

        // The shipped Combobox.xml gives every list of the parameter-set window at least one item, and the folder each
        // first item names (text after its last ':') holds a ConfigFile.xml with the 出厂参数 section Write and Compare read.
        [Fact]
        public void ShippedParameterSetListsPointAtAShippedConfigFile()
        {
            string paraFile = Path.Combine(RepoRoot(), "004_CyleZo", "CyleZoDriver", "configFile", "eRobs", "ParaFile");
            XDocument doc = XDocument.Load(Path.Combine(paraFile, "Page", "Combobox.xml"));

            string folder = paraFile;
            foreach (string list in new[] { "Version", "Model", "Ratio", "Multi" })
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                MotionGeneralServices.GetElements(doc.Root.Elements(list), dict, "Left");
                Assert.NotEmpty(dict);
                string item = dict.Values.First();
                folder = Path.Combine(folder, item.Substring(item.LastIndexOf(':') + 1).Trim());
            }
            XDocument config = XDocument.Load(Path.Combine(folder, "ConfigFile.xml"));
            Assert.NotNull(config.Descendants("出厂参数").SingleOrDefault());
        }

        private static string RepoRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "CyleZo.sln")))
                dir = dir.Parent;
            Assert.NotNull(dir);
            return dir.FullName;
        }
    }
}
