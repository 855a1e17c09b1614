/*
 * Defines the handler signature for events raised with ChartDataSource_EventArgs payloads.
 */
using System;

namespace OscilloscopeLibrary
{
    public delegate void ChartDataSourceEvent(Object sender, ChartDataSource_EventArgs e);
}
