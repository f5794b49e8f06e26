using System.Collections.Generic;
using Konversi;
using Konversi.Routers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renromex.Chat;
using Renromex.Chat.Implementations.BestHTTP;
using Renromex.LiNK;
using Secure;
using UnityEngine;

/// <summary>
/// The guild chat: one connection to the chat server (host, port, path and namespace from the
/// game settings) through the chat client's ConnectionManager, with a ClanRoomRouter that tells
/// the server the player's LiNK id and guild. The chat prefab may hold both, its connection
/// naming the connection factory; without them the BestHTTP socket connection is used. The
/// player's guild room gets the chat lines and the guild's event messages (joined, left, spent
/// marks...); each message's text is a small JSON object with its type, the guild, the sender's
/// LiNK id and name, and the text, and lines of other guilds are ignored. Messages received
/// from others after lastViewedChatMessagesTime count as unread.
/// </summary>
public class GuildChatController : MonoBehaviour
{
	static GuildChatController _instance;

	public static GuildChatController Instance
	{
		get { return _instance; }
	}

	ConnectionManager connectionManager;
	ClanRoomRouter router;
	bool opened;

	public List<Message<string>> messages = new List<Message<string>>();

	public delegate void MessagesChangedEventHandler();
	public event MessagesChangedEventHandler MessagesChangedEvent;

	public static void Create(GameObject prefab, string host, string port, string path, string chatNamespace)
	{
		GameObject go = prefab != null ? Instantiate(prefab) : new GameObject("GuildChatController");
		DontDestroyOnLoad(go);
		GuildChatController controller = go.GetComponent<GuildChatController>();
		if (controller == null)
		{
			controller = go.AddComponent<GuildChatController>();
		}
		_instance = controller;

		controller.router = go.GetComponent<ClanRoomRouter>();
		if (controller.router == null)
		{
			controller.router = go.AddComponent<ClanRoomRouter>();
		}
		controller.router.targetNamespace = chatNamespace;
		controller.router.onMessage.AddListener(controller.MessageReceived);

		controller.connectionManager = go.GetComponent<ConnectionManager>();
		if (controller.connectionManager == null)
		{
			controller.connectionManager = go.AddComponent<ConnectionManager>();
		}
		ConnectionManager manager = controller.connectionManager;
		if (manager.connection == null)
		{
			manager.connection = new Connection();
		}
		if (manager.connection.implementation == null && string.IsNullOrEmpty(manager.connection.factoryName))
		{
			manager.connection.factoryName = typeof(BestHttpFactory).Name;
		}
		manager.connection.host = host;
		manager.connection.port = port;
		manager.connection.path = path;
		manager.routers = new AbstractNamespaceRouter[] { controller.router };
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Joins the room of the player's guild (opening the connection the first time), or leaves
	/// it while the player is in no guild or not allowed to chat.
	/// </summary>
	public void PlayerLinkIDOrGuildChanged()
	{
		LiNKAccount account = TKProfileService.getSingleton().Player.LiNKAccount;
		GuildData guildData = PlayerProfile.Instance.guildData;
		bool chatting = account != null && guildData.IsPlayerAllowedToChat();
		string linkID = chatting ? account.ID : null;
		string guildID = chatting ? guildData.guildID : null;

		if (router.linkUserID != linkID || router.linkClanID != guildID)
		{
			messages.Clear();
			router.Reset();
			if (MessagesChangedEvent != null)
			{
				MessagesChangedEvent();
			}
		}
		router.linkUserID = linkID;
		router.linkClanID = guildID;

		if (!opened)
		{
			if (chatting)
			{
				opened = true;
				connectionManager.OpenConnection();
				// after the router's own handshake listener, which opening adds
				router.onConnect.AddListener(Connected);
			}
		}
		else if (RouterOpen)
		{
			router.Handshake();
			if (chatting)
			{
				router.FetchNextHistoryBatch();
			}
		}
	}

	bool RouterOpen
	{
		get { return router != null && router.connection != null && router.IsOpen; }
	}

	void Connected(string evt, Message<string> msg)
	{
		router.FetchNextHistoryBatch();
	}

	void MessageReceived(string evt, Message<string> msg)
	{
		if (msg == null || router.linkClanID == null || messages.Exists(m => m.id == msg.id))
		{
			return;
		}
		try
		{
			if ((string)JObject.Parse(msg.body)["guildID"] != router.linkClanID)
			{
				return;
			}
		}
		catch (JsonException)
		{
			return;
		}
		AddMessage(msg);
	}

	void AddMessage(Message<string> msg)
	{
		messages.Add(msg);
		messages.Sort((a, b) => double.Parse(a.time).CompareTo(double.Parse(b.time)));
		PlayerProfile.Instance.CollectableChanged();
		if (MessagesChangedEvent != null)
		{
			MessagesChangedEvent();
		}
	}

	public void SendChatMessage(string text)
	{
		if (!RouterOpen)
		{
			return;
		}
		SendEventMessage(GuildEventMessageType.None, router.linkUserID, text);
	}

	/// <summary>
	/// Sends a line to the player's guild room; it shows in the player's own chat too.
	/// </summary>
	public void SendEventMessage(GuildEventMessageType type, string linkID, string text)
	{
		if (!RouterOpen || router.linkClanID == null)
		{
			return;
		}
		JObject content = new JObject();
		content["type"] = (int)type;
		content["guildID"] = router.linkClanID;
		content["linkID"] = linkID;
		content["name"] = TKProfileService.getSingleton().Player.LiNKAccount.DisplayName;
		content["text"] = text;
		string body = content.ToString(Formatting.None);
		string id = router.SendMessageToRoom(body);
		if (id != null)
		{
			AddMessage(new Message<string>(ChatRoomRouter.EVENT_MESSAGE, new object[] { id, Renromex.Util.Date.Now().ToString(), router.sessionID, ChatRoomRouter.DEFAULT_ROOM_ID, body }));
		}
	}

	/// <summary>
	/// The line a message shows in the chat: "name: text" for chat, the text alone for events.
	/// </summary>
	public static string GetDisplayText(Message<string> msg)
	{
		try
		{
			JObject content = JObject.Parse(msg.body);
			if ((int)content["type"] == (int)GuildEventMessageType.None)
			{
				return (string)content["name"] + ": " + (string)content["text"];
			}
			return (string)content["text"];
		}
		catch (JsonException)
		{
			return msg.body;
		}
	}

	public bool HasUnreadMessages()
	{
		double lastViewed = PlayerProfile.Instance.lastViewedChatMessagesTime;
		return messages.Exists(m => double.Parse(m.time) > lastViewed && (string)JObject.Parse(m.body)["linkID"] != router.linkUserID);
	}

	public void MarkMessagesRead()
	{
		if (messages.Count > 0)
		{
			PlayerProfile.Instance.lastViewedChatMessagesTime = double.Parse(messages[messages.Count - 1].time);
			PlayerProfile.Instance.CollectableChanged();
		}
	}
}
