/*
 * Asks PlayFab for the current server time and passes it to a callback supplied by the caller. The
 * request is only sent when the client is logged in and the device has some network reachability.
 * If either check fails, or the response comes back null, the code asks the shared PlayFabLogin
 * instance to log in again and logs an error, so a later call can succeed.
 */
using System;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine;

namespace Server.Time
{
    internal class TimeManager
    {
        internal bool ServerTime(Action<DateTime> callback)
        {
            if (IsLoginIn())
            {
                PlayFabClientAPI.GetTime(new GetTimeRequest(), result =>
                {
                    if (result != null)
                    {
                        callback(result.Time);
                        MonoDebug.LogBlue("Response from PlayFab Server was received successfully at: " + result.Time, ShowDebug: true);

                    }
                    else
                    {
                        // A null result is handled like a lost session: it triggers a new login
                        // and the callback is not invoked.
                        PlayFabLogin.instance?.Login();
                        MonoDebug.LogError("No PlayFabLogin, check connection or wait until PlayFabLogin finished!", ShowDebug: true);
                    }
                }, null);

                // The answer comes on a later frame; true says the request was sent.
                return true;
            }
            else
            {
                PlayFabLogin.instance?.Login();
                MonoDebug.LogError("No PlayFabLogin, check connection or wait until PlayFabLogin finished!", ShowDebug: true);
                return false;
            }
        }

        internal bool IsLoginIn()
        {
            // Both conditions must hold. A reachability of NotReachable blocks the request even
            // while the PlayFab session still reports that it is logged in.
            return PlayFabClientAPI.IsClientLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
