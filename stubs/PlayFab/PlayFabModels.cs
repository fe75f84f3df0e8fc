// Stands in for the PlayFab client SDK's data types: PlayFabError, the shared request/result bases,
// the client models the game sends and reads, and the PlayFab.Json namespace (one placeholder type).
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab
{
    public class PlayFabError
    {
        public int HttpCode;
        /// <summary>
        /// Error is a plain string code in this stub, unlike the SDK, where it is the
        /// PlayFabErrorCode enum, so code that compares it with enum members will not compile
        /// against this stub.
        /// </summary>
        public string Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return $"{Error} ({HttpCode}): {ErrorMessage}";
        }
    }
}

namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon { }
    public class PlayFabResultCommon { }
}

namespace PlayFab.Json
{
    // The game only names it in a using alias.
    public class JsonObject { }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public DateTime? LastLoginTime;
    }

    public class GetTimeRequest : PlayFabRequestCommon { }

    public class GetTimeResult : PlayFabResultCommon
    {
        public DateTime Time;
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowLastLogin;
    }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetTitleData, GetUserData, GetPlayerStatistics, GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon
    {
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class PlayerProfileModel
    {
        public string PlayerId;
        public DateTime? LastLogin;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public Dictionary<string, string> TitleData;
        public Dictionary<string, UserDataRecord> UserData;
        public List<StatisticValue> PlayerStatistics;
        public PlayerProfileModel PlayerProfile;
    }

    public class GetPlayerCombinedInfoResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult : PlayFabResultCommon { }

    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public string FunctionName;
    }
}
