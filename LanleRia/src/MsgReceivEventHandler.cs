namespace LanleRia
{
    // Delegates

    public delegate void MsgReceivEventHandler(object sender, MsgReceivEventArgs e);
}
