/*
 * Counts totals, errors and successes for one parameter run and formats them as text.
 */
namespace BelviVo
{
    public class ParametersHandleSummary
    {
        public int NumberOfParameters = 0;
        public int NumberOfErrors = 0;
        public int NumberOfSuccess = 0;

        /// <summary>
        /// Joins lines with CRLF and inserts handlingType, so "downloaded" gives "Total parameters
        /// downloaded: 38". A cancel adds a last line.
        /// </summary>
        public string GetSummaryDescription(string handlingType, bool isCanceled)
        {
            string description = "";
            description += "Total parameters: " + NumberOfParameters.ToString() + "\r\n";
            description += "Total parameters " + handlingType + ": " + NumberOfSuccess.ToString() + "\r\n";
            description  += "Total errors: " + NumberOfErrors.ToString() ;
            if (isCanceled)
            {
                description += "\r\n" + "Operation canceled";
            }
            return description;
        }
    }
}
