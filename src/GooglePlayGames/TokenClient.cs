/*
 * Declares the account-token contract: synchronous email and access-token getters, an ID-token
 * request keyed by server client id that answers through a callback, a rationale setter, and a
 * progress-report delegate type.
 */
using System;
using Com.Google.Android.Gms.Common.Api;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id,
        double progress, Action<bool> callback);

    /// <summary>
    /// Client providing the player's account tokens.
    /// </summary>
    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
