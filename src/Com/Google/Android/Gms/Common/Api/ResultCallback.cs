namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Callback receiving the result of an API call.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        /// <summary>
        /// R is constrained to Result, so getStatus is always available on the argument.
        /// </summary>
        void onResult(R arg_Result_1);
    }
}
