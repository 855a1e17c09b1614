/*
 * Holds an upload factor and a download factor, each paired with a
 * MessageHandlingInstructionsFactorTypes value, plus a format string; the constructor sets all
 * five public fields, and any code may change them afterwards.
 */
namespace PriveVel
{
    public class MessageHandlingInstructions
    {
        public double UploadFactor;
        public MessageHandlingInstructionsFactorTypes UploadFactorInstructions;
        public double DownloadFactor;
        public MessageHandlingInstructionsFactorTypes DownloadFactorInstructions;
        public string Format;

        /// <summary>
        /// Copies each argument into its field as given, with no checks, so a null format or a zero
        /// or negative factor is kept unchanged.
        /// </summary>
        public MessageHandlingInstructions(double uploadFactor, MessageHandlingInstructionsFactorTypes uploadFactorInstructions, double downloadFactor, MessageHandlingInstructionsFactorTypes downloadFactorInstructions, string format)
        {
            UploadFactor = uploadFactor;
            UploadFactorInstructions = uploadFactorInstructions;
            DownloadFactor = downloadFactor;
            DownloadFactorInstructions = downloadFactorInstructions;
            Format = format;
        }
    }
}
