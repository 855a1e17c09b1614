/*
 * Bundles how a message is to be handled: an upload factor and a download factor, each paired with
 * a MessageHandlingInstructionsFactorTypes value, plus a format string.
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
        /// Copies each argument straight into its field with no checks, so a null format or any
        /// factor value is kept as given. All fields stay public and writable afterwards.
        /// </summary>
        public MessageHandlingInstructions(double uploadFactor, MessageHandlingInstructionsFactorTypes uploadFactorInstructions,
                                           double downloadFactor, MessageHandlingInstructionsFactorTypes downloadFactorInstructions,
                                           string format)
        {
            UploadFactor = uploadFactor;
            UploadFactorInstructions = uploadFactorInstructions;
            DownloadFactor = downloadFactor;
            DownloadFactorInstructions = downloadFactorInstructions;
            Format = format;
        }
    }
}
