// Stands in for the PlayFab client API (PlayFab.PlayFabClientAPI) and its server: a small backend on
// this machine. Accounts (by custom id) with their user data, statistics and last log-in are kept in
// playfab_backend.json under Application.persistentDataPath, so what the game writes is what it reads
// back on the next log-in. Title data comes from PlayFab/TitleData.json beside the program (a value
// that is not a JSON string is handed over as its JSON text). Each answer arrives on a later frame;
// with no internet reachability every call fails as a server out of reach would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        class Account
        {
            public string PlayFabId;
            public DateTime? LastLogin;
            public Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        static string path;                          // the backend file that accounts was read from
        static Dictionary<string, Account> accounts; // by custom id
        static Account session;                      // the logged-in account

        // Re-reads the backend when Application.persistentDataPath changes, which also ends the session.
        static Dictionary<string, Account> Accounts
        {
            get
            {
                string p = Path.Combine(Application.persistentDataPath, "playfab_backend.json");
                if (p != path)
                {
                    path = p;
                    session = null;
                    accounts = File.Exists(p) ? JsonConvert.DeserializeObject<Dictionary<string, Account>>(File.ReadAllText(p)) : new Dictionary<string, Account>();
                }
                return accounts;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(accounts, Formatting.Indented));
        }

        static PlayFabError Fail(int http, string code, string message)
        {
            return new PlayFabError { HttpCode = http, Error = code, ErrorMessage = message };
        }

        // The request reaches the server and is answered on a later frame: work returns the result or a PlayFabError.
        static void Call<T>(Func<object> work, Action<T> resultCallback, Action<PlayFabError> errorCallback, bool needsLogin = true)
        {
            bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
            PlayFabCallbackRunner.Enqueue(() =>
            {
                object answer = !reachable ? Fail(503, "ServiceUnavailable", "Cannot reach the server")
                    : needsLogin && !IsClientLoggedIn() ? Fail(401, "NotLoggedIn", "Must be logged in to call this method")
                    : work();
                if (answer is PlayFabError error)
                    errorCallback?.Invoke(error);
                else
                    resultCallback?.Invoke((T)answer);
            });
        }

        public static bool IsClientLoggedIn()
        {
            return Accounts != null && session != null;
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                string id = request.CustomId ?? "";
                bool created = !Accounts.TryGetValue(id, out Account account);
                if (created)
                {
                    if (request.CreateAccount != true)
                        return Fail(400, "AccountNotFound", "User not found");
                    accounts[id] = account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                }
                var result = new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created, LastLoginTime = account.LastLogin };
                account.LastLogin = DateTime.UtcNow;
                session = account;
                Save();
                return result;
            }, resultCallback, errorCallback, false);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                var p = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                var payload = new GetPlayerCombinedInfoResultPayload();
                if (p.GetTitleData)
                    payload.TitleData = TitleData();
                if (p.GetUserData)
                    payload.UserData = session.UserData.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value.Value, LastUpdated = d.Value.LastUpdated });
                if (p.GetPlayerStatistics)
                    payload.PlayerStatistics = session.Statistics.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList();
                if (p.GetPlayerProfile)
                    payload.PlayerProfile = new PlayerProfileModel { PlayerId = session.PlayFabId, LastLogin = p.ProfileConstraints?.ShowLastLogin == true ? session.LastLogin : null };
                return new GetPlayerCombinedInfoResult { PlayFabId = session.PlayFabId, InfoResultPayload = payload };
            }, resultCallback, errorCallback);
        }

        static Dictionary<string, string> TitleData()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");
            if (!File.Exists(file))
                return new Dictionary<string, string>();
            return JObject.Parse(File.ReadAllText(file)).Properties().ToDictionary(
                t => t.Name, t => t.Value.Type == JTokenType.String ? (string)t.Value : t.Value.ToString(Formatting.None));
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                foreach (var d in request.Data)
                    session.UserData[d.Key] = new UserDataRecord { Value = d.Value, LastUpdated = DateTime.UtcNow };
                Save();
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        // The title's one cloud script: UpdatePlayerStatsByDict sets each statistic named in its parameter,
        // a name-to-value object given as JSON text or as an object.
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                if (request.FunctionName != "UpdatePlayerStatsByDict")
                    return Fail(400, "CloudScriptNotFound", "No cloud script function " + request.FunctionName);
                object arg = request.FunctionParameter;
                var stats = JsonConvert.DeserializeObject<Dictionary<string, int>>(arg as string ?? JsonConvert.SerializeObject(arg));
                foreach (var s in stats)
                    session.Statistics[s.Key] = s.Value;
                Save();
                return new ExecuteCloudScriptResult { FunctionName = request.FunctionName };
            }, resultCallback, errorCallback);
        }
    }

    // Runs the queued answers on a later frame than the one they were queued in, from a hidden object that survives scene loads.
    internal class PlayFabCallbackRunner : MonoBehaviour
    {
        static PlayFabCallbackRunner instance;
        readonly Queue<KeyValuePair<int, Action>> queue = new Queue<KeyValuePair<int, Action>>();

        internal static void Enqueue(Action answer)
        {
            if (instance == null)
            {
                var go = new GameObject("PlayFabCallbackRunner");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PlayFabCallbackRunner>();
            }
            instance.queue.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        void Update()
        {
            while (queue.Count > 0 && queue.Peek().Key < Time.frameCount)
                queue.Dequeue().Value();
        }
    }
}
