/*
 * Defines the handler signature for events carrying ChartData_EventArgs from a sender.
 */
namespace OscilloscopeLibrary
{
    public delegate void ChartDataEvent(object sender, ChartData_EventArgs e);

}
