/*
 * Result of consuming a hint purchase: either a count of hints added with a success status, or a
 * failure status with zero hints.
 */
namespace FourWordsAndroid.Utils
{
    public class ConsumeResult
    {
        public StoreConnectResult StoreConnectResult { get; private set; }
        public int HintsAdded { get; private set; }

        /// <summary>
        /// Any count builds a success result, including zero or a negative number, because the
        /// value is not checked.
        /// </summary>
        public ConsumeResult(int hintsConsumed)
        {
            HintsAdded = hintsConsumed;
            StoreConnectResult = StoreConnectResult.Success;
        }
        /// <summary>
        /// This constructor always reports zero hints, even if the status passed in is Success.
        /// </summary>
        public ConsumeResult(StoreConnectResult storeConnectResult)
        {
            StoreConnectResult = storeConnectResult;
            HintsAdded = 0;
        }
    }
}
