// A plain stand-in for the App42 backend server and its C# SDK (com.shephertz.app42.paas.sdk.csharp):
// an in-process server that keeps users, scores, JSON documents and device tokens in server.json in
// the folder App42API.ServerFolder names (APP42_SERVER_PATH), so several runs share one server.
// It answers on a later frame, as a server would, and fails while the phone's network is down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception ex);
    }

    public class App42Exception : Exception
    {
        readonly int appErrorCode;
        public App42Exception(string message, int appErrorCode) : base(message) { this.appErrorCode = appErrorCode; }
        public int GetAppErrorCode() => appErrorCode;
    }

    /// <summary>An answer; its text is its JSON.</summary>
    public class App42Response
    {
        public override string ToString() => JsonSerializer.Serialize(this, GetType(), new JsonSerializerOptions { IncludeFields = true });
    }

    public static class App42API
    {
        public static string ServerFolder = Environment.GetEnvironmentVariable("APP42_SERVER_PATH") ??
            Path.Combine(Path.GetTempPath(), "app42-server");
        internal static string apiKey;

        /// <summary>
        /// This stub keeps only the API key and ignores secretKey, whereas the real SDK uses the
        /// secret key to sign each request.
        /// </summary>
        public static void Initialize(string apiKey, string secretKey) { App42API.apiKey = apiKey; }
        public static user.UserService BuildUserService() => new user.UserService();
        public static game.ScoreBoardService BuildScoreBoardService() => new game.ScoreBoardService();
        public static storage.StorageService BuildStorageService() => new storage.StorageService();
        public static pushNotification.PushNotificationService BuildPushNotificationService() => new pushNotification.PushNotificationService();
    }

    /// <summary>What the server stores.</summary>
    class ServerData
    {
        public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>();
        public List<ScoreRecord> Scores { get; set; } = new List<ScoreRecord>();
        public Dictionary<string, List<DocRecord>> Collections { get; set; } = new Dictionary<string, List<DocRecord>>();
        public Dictionary<string, string> DeviceTokens { get; set; } = new Dictionary<string, string>();

        public class ScoreRecord { public string Game { get; set; } public string User { get; set; } public double Value { get; set; } }
        public class DocRecord { public string Json { get; set; } }
    }

    static class Server
    {
        /// <summary>Runs a request against the stored data and answers on the next frame.</summary>
        public static void Request(App42CallBack callBack, Func<ServerData, object> work)
        {
            object answer;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                answer = new App42Exception("No network: the App42 server can't be reached", 1500);
            }
            else
            {
                string file = Path.Combine(App42API.ServerFolder, "server.json");
                ServerData data = File.Exists(file) ? JsonSerializer.Deserialize<ServerData>(File.ReadAllText(file)) : new ServerData();
                try { answer = work(data); }
                catch (App42Exception e) { answer = e; }
                Directory.CreateDirectory(App42API.ServerFolder);
                File.WriteAllText(file, JsonSerializer.Serialize(data));
            }
            Host.Later(0f, () =>
            {
                if (answer is Exception e) callBack?.OnException(e);
                else callBack?.OnSuccess(answer);
            }, true);
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    public class User : App42Response { }

    public class UserService
    {
        /// <summary>
        /// This stub ignores pwd, whereas the real App42 stores it as the user's password.
        /// </summary>
        public void CreateUser(string userName, string pwd, string emailId, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                if (string.IsNullOrEmpty(userName)) throw new App42Exception("The request parameters are invalid. userName can not be empty.", 1400);
                if (data.Users.ContainsKey(userName))
                    throw new App42Exception("The request parameters are invalid. Username '" + userName + "' already exists.", 2001);
                data.Users[userName] = emailId;
                return new User();
            });

        public void GetUser(string userName, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                if (userName == null || !data.Users.ContainsKey(userName))
                    throw new App42Exception("User by the name '" + userName + "' does not exist.", 2000);
                return new User();
            });
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
    public class Game : App42Response
    {
        public List<Score> scoreList = new List<Score>();
        public IList<Score> GetScoreList() => scoreList;

        public class Score
        {
            public string userName;
            public double value;
            public string rank;
            public string GetUserName() => userName;
            public double GetValue() => value;
            public string GetRank() => rank;
        }
    }

    /// <summary>Rankings follow each user's best score.</summary>
    public class ScoreBoardService
    {
        public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                if (string.IsNullOrEmpty(userName)) throw new App42Exception("The request parameters are invalid. userName can not be empty.", 1400);
                data.Scores.Add(new ServerData.ScoreRecord { Game = gameName, User = userName, Value = gameScore });
                return new Game { scoreList = { new Game.Score { userName = userName, value = gameScore } } };
            });

        static List<Game.Score> Ranking(ServerData data, string gameName) =>
            data.Scores.Where(s => s.Game == gameName).GroupBy(s => s.User)
                .Select(g => new Game.Score { userName = g.Key, value = g.Max(s => s.Value) })
                .OrderByDescending(s => s.value).Select((s, i) => { s.rank = (i + 1).ToString(); return s; }).ToList();

        public void GetTopNRankers(string gameName, int max, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                List<Game.Score> ranking = Ranking(data, gameName);
                if (ranking.Count == 0) throw new App42Exception("Scores for the game with the name '" + gameName + "' do not exist.", 3002);
                return new Game { scoreList = ranking.Take(max).ToList() };
            });

        public void GetUserRanking(string gameName, string userName, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                Game.Score own = Ranking(data, gameName).FirstOrDefault(s => s.userName == userName);
                if (own == null) throw new App42Exception("Scores for the user '" + userName + "' do not exist.", 3002);
                return new Game { scoreList = { own } };
            });
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    public class Storage : App42Response
    {
        public List<JSONDocument> jsonDocList = new List<JSONDocument>();
        public IList<JSONDocument> GetJsonDocList() => jsonDocList;

        public class JSONDocument
        {
            public string jsonDoc;
            public string GetJsonDoc() => jsonDoc;
        }
    }

    public class StorageService
    {
        static List<ServerData.DocRecord> Collection(ServerData data, string dbName, string collectionName)
        {
            string key = dbName + "/" + collectionName;
            if (!data.Collections.TryGetValue(key, out var docs)) data.Collections[key] = docs = new List<ServerData.DocRecord>();
            return docs;
        }

        static Storage Answer(IEnumerable<ServerData.DocRecord> docs) => new Storage
        {
            jsonDocList = docs.Select(d => new Storage.JSONDocument { jsonDoc = d.Json }).ToList()
        };

        static List<ServerData.DocRecord> Matching(ServerData data, string dbName, string collectionName, string key, string value)
        {
            var found = Collection(data, dbName, collectionName).Where(d =>
                JsonDocument.Parse(d.Json).RootElement.TryGetProperty(key, out JsonElement v) && v.ToString() == value).ToList();
            if (found.Count == 0)
                throw new App42Exception("Document by key '" + key + "' and value '" + value + "' does not exist.", 2601);
            return found;
        }

        public void InsertJSONDocument(string dbName, string collectionName, string json, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                var doc = new ServerData.DocRecord { Json = json };
                Collection(data, dbName, collectionName).Add(doc);
                return Answer(new[] { doc });
            });

        public void FindAllDocuments(string dbName, string collectionName, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                var docs = Collection(data, dbName, collectionName);
                if (docs.Count == 0) throw new App42Exception("No document in the collection '" + collectionName + "' exists.", 2608);
                return Answer(docs);
            });

        public void FindDocumentByKeyValue(string dbName, string collectionName, string key, string value, App42CallBack callBack) =>
            Server.Request(callBack, data => Answer(Matching(data, dbName, collectionName, key, value)));

        public void UpdateDocumentByKeyValue(string dbName, string collectionName, string key, string value, string newJson, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                var docs = Matching(data, dbName, collectionName, key, value);
                foreach (var d in docs) d.Json = newJson;
                return Answer(docs);
            });
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.pushNotification
{
    public class PushNotification : App42Response
    {
        public string userName, deviceToken, type, message;
    }

    /// <summary>A message reaches a user's stored device, when that device is this phone.</summary>
    public class PushNotificationService
    {
        public void StoreDeviceToken(string userName, string deviceToken, string deviceType, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                data.DeviceTokens[userName] = deviceToken;
                return new PushNotification { userName = userName, deviceToken = deviceToken, type = deviceType };
            });

        public void SendPushMessageToUser(string userName, string message, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                if (!data.DeviceTokens.TryGetValue(userName, out string token))
                    throw new App42Exception("No device token is stored for the user '" + userName + "'.", 1700);
                App42PushPlugin.App42Push.Deliver(token, message);
                return new PushNotification { userName = userName, deviceToken = token, message = message };
            });

        public void SendPushMessageToAll(string message, App42CallBack callBack) =>
            Server.Request(callBack, data =>
            {
                foreach (string token in data.DeviceTokens.Values.Distinct()) App42PushPlugin.App42Push.Deliver(token, message);
                return new PushNotification { message = message };
            });
    }
}

namespace App42PushPlugin
{
    public interface App42NativePushListener
    {
        void onDeviceToken(string deviceToken);
        void onMessage(string msg);
        void onError(string error);
    }

    /// <summary>A plain stand-in for the phone's push plugin: registering hands the listener this
    /// device's token, and a message sent to that token reaches the listener.</summary>
    public static class App42Push
    {
        static App42NativePushListener listener;
        static string lastMessage;

        static string Token => "token-" + SystemInfo.deviceUniqueIdentifier;
        public static void setApp42PushListener(App42NativePushListener pushListener) { listener = pushListener; }
        public static string getLastPushMessage() => lastMessage;
        public static string getDeviceType() => "ANDROID";

        public static void registerForPush(string projectNo)
        {
            Host.Later(0f, () => Listener()?.onDeviceToken(Token), true);
        }

        internal static void Deliver(string token, string message)
        {
            if (token != Token) return;
            lastMessage = message;
            Host.Later(0f, () => Listener()?.onMessage(message), true);
        }

        static App42NativePushListener Listener() => listener is UnityEngine.Object o && !o ? null : listener;
    }
}
