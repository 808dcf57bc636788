namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Result of an API call.
    /// </summary>
    public interface Result
    {
        /// <summary>
        /// Lets a ResultCallback read the call status from any result type.
        /// </summary>
        Status getStatus();
    }
}
