/*
 * Ten named states with default numbering, so None is 0 and Pause 9.
 */
namespace VelraZo
{
    public enum StatusHandlerStates
    {
        None,
        Start,
        CommandList,
        ErrorLog,
        DigitalIO,
        StatRegLeds,
        GeneralLeds,
        Spark,
        TimerWait,
        Pause
    }
}
