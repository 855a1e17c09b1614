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

    }
}
