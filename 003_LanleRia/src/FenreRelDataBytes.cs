namespace LanleRia
{
}
