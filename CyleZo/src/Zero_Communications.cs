namespace CyleZo
{
    /// <summary>
    /// Readings of the drive's built-in oscilloscope that the self-test (FixPage.autoTest) works on:
    /// one row per item, the value in column 0. autoTest copies the first pass's readings (rows 54
    /// to 59 and 91) and the second pass's DeformMotor reading (row 39) into the rows its report
    /// names, which BayonetTest4 keeps.
    /// </summary>
    public static class Zero_Communications
    {
        public static double[,] Inside_Oscilloscope_data = new double[100, 1];
    }
}
