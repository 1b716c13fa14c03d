/*
 * Pairs a cloud request's result with an error string; HasError is true only for a non-empty
 * error.
 */
namespace Pribetor.CloudOnce
{
    public class CloudRequestResult<T> where T : new()
    {
        /// <summary>
        /// Sets Error to empty, so HasError reads false.
        /// </summary>
        public CloudRequestResult(T result)
        {
            Error = string.Empty;
            Result = result;
        }

        public CloudRequestResult(T result, string error)
        {
            Error = error;
            Result = result;
        }

        public string Error { get; private set; }
        public T Result { get; private set; }
        public bool HasError { get { return !string.IsNullOrEmpty(Error); } }
    }
}
