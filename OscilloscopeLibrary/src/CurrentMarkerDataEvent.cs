/*
 * Defines the handler signature for events carrying CurrentMarkerDataEvent_Args payloads.
 */
using System;
using PriveVel;
using System.Windows.Forms;



namespace OscilloscopeLibrary
{
	#region delegates

	public delegate void CurrentMarkerDataEventHandler(Object sender, CurrentMarkerDataEvent_Args e);
	#endregion

}
