// Stand-in for the data the maker's account service client (LiNK) hands to the game: the answer models
// (Renromex.LiNK.DataModels), the errors a call can end with (Renromex.LiNK.Errors), the content encodings
// (Renromex.LiNK.Net) and the sign-in tokens of the providers (Renromex.LiNK.AuthenticationProviders).
// Plain records; the service stand-in in stubs/Servers/AccountService.cs fills them.
using System.Collections.Generic;

namespace Renromex.LiNK.DataModels
{
    public class UserModel
    {
        public string nkapiID;
        public string displayName;
        public string avatar;
        public string clan;
        public string continent;
        public string country;
        public string email;
        public bool online;
        public string onlineApp;
        public string[] providersAvailable;
    }

    public class SessionModel
    {
        public string sessionID;
    }

    public class LoginResponseModel
    {
        public UserModel user;
        public SessionModel session;
    }

    /// <summary>A score on a leaderboard; userID is whoever the score was posted for (a player or a guild).</summary>
    public class ScoreModel
    {
        public string userID;
        public int score;
        public string metadata;
        public long createdAt;
    }

    /// <summary>Place of one entry: rank counts from 0 (the best), -1 when the entry has no score; total is the board's size.</summary>
    public class RankModel
    {
        public string userID;
        public int rank;
        public int score;
        public int total;
    }

    public class LeaderboardModel
    {
        public class Neighbours
        {
            public ScoreModel[] above = new ScoreModel[0];
            public ScoreModel[] equal = new ScoreModel[0];
            public ScoreModel[] below = new ScoreModel[0];
        }
        public string metric;
        public Neighbours scores = new Neighbours();
    }

    public class WalletModel
    {
        public string name;
        public Dictionary<string, long> currencies = new Dictionary<string, long>();
    }

    public class StorageModel
    {
        public string key;
        public string owner;
        public string url;
        public bool isPublic;
        public string contentType;
    }

    public class MatchModel
    {
        public string matchID;
        public string bucket;
        public int maxPlayers;
        public int playerCount;
        public int playerLocalID;
        /// <summary>What the match carries: the creator's metadata under "data", or the relay's address for a live match.</summary>
        public object metadata;
    }

    public class MatchFindModel
    {
        public bool FoundMatch;
        public string MatchID;
    }

    public class PubSubMessageModel
    {
        public class MessageData
        {
            public string payload;
        }
        public string id;
        public string channel;
        public long createdAt;
        public long expiresAt;
        public MessageData messageData = new MessageData();
    }

    public class PubSubChannelModel
    {
        public string channel;
        public PubSubMessageModel[] messages = new PubSubMessageModel[0];
        public long latestMessageCreatedAt;
    }

    public class GuildModel
    {
        public string guildID;
        public string name;
    }

    public class MyNK_ItemModel
    {
        public int id;
        public string uuid;
        public float cost;
    }

    public class MyNK_ReceiptModel
    {
        public string uuid;
    }
}

namespace Renromex.LiNK.Errors
{
    /// <summary>How a call to the service failed; ToString gives the message the game logs and shows.</summary>
    public class HttpError
    {
        public enum ErrorLevel { Network, Timeout, BadRequest, Unauthorized, NotFound, Conflict }

        public ErrorLevel Level;
        public string Message;

        public HttpError(ErrorLevel level, string message)
        {
            Level = level;
            Message = message;
        }

        public override string ToString() { return Level + ": " + Message; }
    }

    public class NetworkError : HttpError
    {
        public NetworkError(string message) : base(ErrorLevel.Network, message) { }
    }

    /// <summary>The service refused the request; Type names the reason (e.g. ERR_PAYMENT_NOT_VALID).</summary>
    public class InvalidRequestError : HttpError
    {
        public string Type;

        public InvalidRequestError(string type, string message) : base(ErrorLevel.BadRequest, message)
        {
            Type = type;
        }

        public override string ToString() { return Type + ": " + Message; }
    }
}

namespace Renromex.LiNK.Net
{
    public enum ContentEncoding { PLAIN, Identity }
}

namespace Renromex.LiNK.AuthenticationProviders
{
    /// <summary>Proof of a sign-in with a provider, handed to the service to get the LiNK identity behind it.</summary>
    public abstract class AuthenticationProviderToken
    {
        public string DisplayName;

        /// <summary>The provider's name and the user's id with it, which together name one identity.</summary>
        public abstract string Provider { get; }
        public abstract string ProviderUserID { get; }
    }

    public interface AuthenticationProvider<T> where T : AuthenticationProviderToken
    {
        RSG.IPromise<T> AskForAuthToken();
    }

    public class FacebookToken : AuthenticationProviderToken
    {
        public string Token;
        public override string Provider { get { return "facebook"; } }
        public override string ProviderUserID { get { return Token; } }
    }

    public class GooglePlayToken : AuthenticationProviderToken
    {
        public string PlayerID;
        public override string Provider { get { return "googleplay"; } }
        public override string ProviderUserID { get { return PlayerID; } }
    }

    public class GameCenterToken : AuthenticationProviderToken
    {
        public string Id;
        public override string Provider { get { return "gamecenter"; } }
        public override string ProviderUserID { get { return Id; } }
    }

    public class GameCircleToken : AuthenticationProviderToken
    {
        public string PlayerID;
        public override string Provider { get { return "gamecircle"; } }
        public override string ProviderUserID { get { return PlayerID; } }
    }

    public class KongToken : AuthenticationProviderToken
    {
        public string UserID;
        public string GameAuthToken;
        public override string Provider { get { return "kongregate"; } }
        public override string ProviderUserID { get { return UserID; } }
    }

    public class NKWebsiteToken : AuthenticationProviderToken
    {
        public string UserID;
        public string Token;
        public override string Provider { get { return "nkwebsite"; } }
        public override string ProviderUserID { get { return UserID; } }
    }

    /// <summary>Sign-in of the user of this machine, as the account page does it.</summary>
    public class LocalUserToken : AuthenticationProviderToken
    {
        public string UserName;
        public override string Provider { get { return "local"; } }
        public override string ProviderUserID { get { return UserName; } }
    }
}
