namespace PriveVel
{
    /// <summary>
    /// Signatures of the plain notifications raised by the communicators, handlers and pages.
    /// </summary>
    public delegate void SimpleEvent(object sender, FenreRelSimpleEventArgs e);

    public delegate void FenreRelReceiveEvent(object sender, FenreRelReceiveEventArgs e);

    public delegate void SimpleEventParameters();
}
