namespace PriveVel
{
    /// <summary>
    /// How MessageHandlingInstructions applies its factor to a value.
    /// </summary>
    public enum MessageHandlingInstructionsFactorTypes
    {
        Multiply,
        Divide
    }
}
