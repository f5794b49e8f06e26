/*
 * Extends the room router for clan chat. The handshake adds the clan ID and a hash-based
 * signature, and a history event replays stored room records through the same triggers as live
 * events. Each live message updates the connection's "htime" query parameter and lowers a per-room
 * timestamp, which FetchNextHistoryBatch sends to request older records. Reset clears those
 * per-room timestamps.
 */
using System.Collections.Generic;
using Konversi.Routers;
using Konversi;
using Konversi.Util;
using Renromex.Util;
using UnityEngine;
using Konversi.Events;
using UnityEngine.Events;
using System.Security.Cryptography;
using System.Text;

namespace Renromex.Chat {
    public class ClanRoomRouter : ChatRoomRouter {

        /// <summary>
        /// Used as the first part of the signed handshake string; SetupRouter replaces it with a
        /// fixed value when empty.
        /// </summary>
        public string salt;

        public const string EVENT_HISTORY = "history";

        public string linkClanID;

        const string QPARAM_LAST_MESSAGE= "htime";

        [System.Serializable]
        public class ClanRoomHistoryTrigger : BaseEventTrigger<string, Message<List<object>>> { }

        /// <summary>
        /// Lowest message time seen per room ID; a room not yet seen starts at the current time the
        /// first time it is read.
        /// </summary>
        private Dictionary<string, double> knownTimestamps = new Dictionary<string, double>();

        private readonly UTF8Encoding encoding = new UTF8Encoding();

        protected const string MPARAM_CLAN_ID = "clanID";
        private const char DELIMITER_MEMBER = '|';

        public ClanRoomHistoryTrigger onHistory;

        public ClanRoomRouter() {
            this.onHistory = new ClanRoomHistoryTrigger();
        }

        internal override void SetupRouter(AbstractConnection connection) {
            base.SetupRouter(connection);

            if ((this.salt == null) || (this.salt.Length <= 0))
                this.salt = "HANDSHAKE_SALT_PLACEHOLDER";

            // store time of the last received message 
            this.onMessage.AddListener(delegate (string e, Message<string> msg) {
                this.SetLastKnownMessageTimestamp(msg.time);
            });

            // store lowest known time of this room locally
            this.onMessage.AddListener(delegate (string e, Message<string> msg) {
                // msg.time must parse as a double. Example: the first read of "lobby" stores the
                // current time, say 1000; a message with time 900 lowers it to 900, and a later
                // 950 leaves it at 900.
                double msg_time = double.Parse(msg.time);
                if (msg_time < getTimestamp(msg.to))
                    this.setTimestamp(msg.to, msg_time);
            });

            // Registers onHistory as a stored trigger and socket listener; the callback below is a
            // second listener on the same event, so both run for each history event.
            this.On<List<object>>(EVENT_HISTORY, onHistory);

            this.On<List<object>>(EVENT_HISTORY, delegate (string evt, Message<List<object>> msg) { 
                if (msg.body != null) {
                    string joinEventID = this.ToEventID(ChatRoomRouter.EVENT_JOIN);
                    string ownClientID = this.sessionID;

                    // test callback to recieve messages of others
                    TestOwnJoinEvent disallowOwnJoinEvent = delegate (string eventID, string clientID) {
                        // ignore own join events
                        return eventID == joinEventID && clientID == ownClientID;
                    };
                    
                    // retrace history
                    foreach (string record in msg.body) {
                        // Limiting the split to six parts keeps any "|" inside the content, so
                        // "900|rooms:message|m7|c1|lobby|a|b" gives content "a|b". Records with
                        // fewer than six parts make the indexing below throw.
                        string[] member = record.Split(new char[] { DELIMITER_MEMBER }, (int)MEMBER.CONTENT + 1);
                        // Skips only the join records this client produced, matched against the
                        // prefixed join ID and the current session ID.
                        if (disallowOwnJoinEvent(member[(int)MEMBER.EVENT_ID], member[(int)MEMBER.FROM]))
                            continue;

                        object[] args = new object[] { 
                            member[(int)MEMBER.EVENT_ID],
                            new Message<string>(member[(int)MEMBER.EVENT_ID], new object[] {
                                member[(int)MEMBER.MESSAGE_ID],
                                member[(int)MEMBER.TIME],
                                member[(int)MEMBER.FROM],
                                member[(int)MEMBER.TO],
                                member[(int)MEMBER.CONTENT]
                            })
                        };

                        // Dispatches through the stored trigger for that event ID, so only events
                        // registered with a trigger, such as rooms:join, rooms:leave and
                        // rooms:message, are replayed; others are dropped.
                        this.Trigger(member[(int)MEMBER.EVENT_ID], args);
                    }
                }
                    
            });

        }

        /// <summary>
        /// Replaces the "htime" query parameter on the connection with the given time.
        /// </summary>
        public void SetLastKnownMessageTimestamp(string time) {
            this.connection.SetConnectionQueryParams(
                new KeyValuePair<string, string>(QPARAM_LAST_MESSAGE, time)
            );
        }

        public override void Handshake() {
            var query = new QueryBuilder();

            query.Add(MPARAM_USER_ID, this.linkUserID);
            query.Add(MPARAM_CLAN_ID, this.linkClanID);

            var head = new StringBuilder();
            // The signed string is the salt, a colon, then the user ID and clan ID with no
            // separator, for example "s:u1c2".
            head.Append(this.salt + ":");
            head.Append(this.linkUserID);
            head.Append(this.linkClanID);

            query.Add("sig", Hash(head.ToString()));

            this.Emit(EVENT_HANDSHAKE, null, query.ToString());
        }

        /// <summary>
        /// Asks for records older than the room's lowest known time, sent as "time=900" in the
        /// example above; an unseen room uses the current time.
        /// </summary>
        public string FetchNextHistoryBatch(string roomID = DEFAULT_ROOM_ID) {
            return this.Emit(EVENT_HISTORY, roomID, "time=" + getTimestamp(roomID));
        }

        private string Hash(string input) {
            using (var md5CryptoProvider = new MD5CryptoServiceProvider()) {
                var inputBytes = encoding.GetBytes(input);
                var hashValue = md5CryptoProvider.ComputeHash(inputBytes);

                string hash = string.Empty;
                for (int i = 0; i < hashValue.Length; ++i) {
                    // Each byte becomes two lowercase hex digits (10 becomes "0a"), so the 16-byte
                    // digest yields 32 characters and the final pad changes nothing.
                    hash += System.Convert.ToString(hashValue[i], 16).PadLeft(2, '0');
                }
                
                return hash.PadLeft(32, '0');
            }
        }

        public void Reset() {
            this.knownTimestamps = new Dictionary<string,double>();
        }

        private double getTimestamp(string roomID) {
            double timestamp;
            if (!this.knownTimestamps.TryGetValue(roomID, out timestamp))
                timestamp = this.setTimestamp(roomID, Date.Now());

            return timestamp;
        }

        private double setTimestamp(string roomID, double time) {
            // Remove then Add overwrites any existing value for the room.
            if (this.knownTimestamps.ContainsKey(roomID))
                this.knownTimestamps.Remove(roomID);

            this.knownTimestamps.Add(roomID, time);

            return time;
        }

        /// <summary>
        /// Field order of a history record after splitting on "|".
        /// </summary>
        private enum MEMBER {
            TIME,
            EVENT_ID,
            MESSAGE_ID,
            FROM,
            TO,
            CONTENT
        }

        private delegate bool TestOwnJoinEvent(string eventID, string clientID);
    }
}
