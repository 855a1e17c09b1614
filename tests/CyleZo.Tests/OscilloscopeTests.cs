using OscilloscopeLibrary;
using PriveVel;
using Xunit;

// Under Mono, libgdiplus (ZedGraph, NPOI) can crash when test classes run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyleZo.Tests
{
    // The oscilloscope's pages, chart panes and graph-file handling name WPF types (colours, controls) and can't
    // run under Mono; what runs is the CAN description the recording is set up with.
    public class OscilloscopeTests
    {
        // With the command table loaded as at the start: code in bits 0-8, axis in bits 10-12, array index from
        // bit 16, so "ComtMode[3]-B" is its code + 1024 + 3 * 65536. A code the table lacks gives no parameter.
        [Fact]
        public void CanDescriptionPackedAndUnpacked()
        {
            FenreRelControllerDataContainer container = FenreRelControllerDataContainer.Instance;
            new FenreRelControllerDataHandler().InitCommandsList(Shipped.File("CyleZoDriverCommande.xml"), container);
            try
            {
                int canDescription = container.MnemonicToData["COMTMODE"].CANCode + (1 << 10) + (3 << 16);
                ParameterData parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(canDescription);
                Assert.Equal("ComtMode[3]-B", parameterData.ToString());
                Assert.Equal(canDescription, ParameterCanDescriptionHandler.CanDescriptionFromParameterData(parameterData));
                Assert.Null(ParameterCanDescriptionHandler.ParameterDataFromCanDescription(0x1FF));
            }
            finally
            {
                FenreRelControllerDataContainer.ZeroInstance();
            }
        }
    }
}
