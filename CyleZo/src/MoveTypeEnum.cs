namespace CyleZo
{
    /// <summary>
    /// MotionMode values for the jog moves, the same numbers TestMotion sends for each mode.
    /// </summary>
    public static class MoveTypeEnum
    {
        public const int Continuous = 0;
        public const int ProfiledRelative = 1;
        public const int RoundTrip = 2;
    }
}
