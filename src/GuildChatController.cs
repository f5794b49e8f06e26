using System.Collections.Generic;
using Konversi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renromex.Chat;
using Renromex.Chat.Implementations.BestHTTP;
using Renromex.LiNK;
using Secure;
using UnityEngine;

/// <summary>
/// The guild chat: one connection to the chat server (host, port, path and namespace from the
/// game settings), through the chat client's ConnectionManager and a ClanRoomRouter that
/// tells the server the player's LiNK id and guild. The player's guild room gets the chat lines
/// and the guild's event messages (joined, left, spent marks...); each message's text is a
/// small JSON object with its type, the sender's LiNK id and name, and the text. Messages
/// received after lastViewedChatMessagesTime count as unread.
/// </summary>
public class GuildChatController : MonoBehaviour
{
	static GuildChatController _instance;

	public static GuildChatController Instance
	{
		get { return _instance; }
	}

	string host;
	string port;
	string path;
	string chatNamespace;

	ConnectionManager connectionManager;
	ClanRoomRouter router;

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
		controller.host = host;
		controller.port = port;
		controller.path = path;
		controller.chatNamespace = chatNamespace;
		_instance = controller;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Joins the room of the player's guild, or leaves chat while the player is in none or not
	/// allowed to chat.
	/// </summary>
	public void PlayerLinkIDOrGuildChanged()
	{
		LiNKAccount account = TKProfileService.getSingleton().Player.LiNKAccount;
		GuildData guildData = PlayerProfile.Instance.guildData;
		bool chatting = account != null && guildData.IsPlayerAllowedToChat() && !string.IsNullOrEmpty(host);

		if (router != null && (!chatting || router.linkUserID != account.ID || router.linkClanID != guildData.guildID))
		{
			messages.Clear();
			router.Reset();
			if (MessagesChangedEvent != null)
			{
				MessagesChangedEvent();
			}
		}
		if (!chatting)
		{
			if (router != null)
			{
				router.linkClanID = null;
				if (RouterOpen)
				{
					router.Handshake();
				}
			}
			return;
		}

		if (router == null)
		{
			router = gameObject.AddComponent<ClanRoomRouter>();
			router.targetNamespace = chatNamespace;
			router.onMessage.AddListener(MessageReceived);
		}
		router.linkUserID = account.ID;
		router.linkClanID = guildData.guildID;

		if (connectionManager == null)
		{
			connectionManager = gameObject.AddComponent<ConnectionManager>();
			connectionManager.connection = new Connection();
			connectionManager.connection.host = host;
			connectionManager.connection.port = port;
			connectionManager.connection.path = path;
			connectionManager.connection.factoryName = typeof(BestHttpFactory).Name;
			connectionManager.routers = new AbstractNamespaceRouter[] { router };
			connectionManager.OpenConnection();
			// after the router's own handshake listener, which opening adds
			router.onConnect.AddListener(Connected);
		}
		else if (RouterOpen)
		{
			router.Handshake();
			router.FetchNextHistoryBatch();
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
		if (msg == null || messages.Exists(m => m.id == msg.id))
		{
			return;
		}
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
		SendEventMessage(GuildEventMessageType.None, TKProfileService.getSingleton().Player.LiNKAccount.ID, text);
	}

	public void SendEventMessage(GuildEventMessageType type, string linkID, string text)
	{
		if (!RouterOpen)
		{
			return;
		}
		JObject content = new JObject();
		content["type"] = (int)type;
		content["linkID"] = linkID;
		content["name"] = TKProfileService.getSingleton().Player.LiNKAccount.DisplayName;
		content["text"] = text;
		router.SendMessageToRoom(content.ToString(Formatting.None));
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
		return messages.Exists(m => double.Parse(m.time) > lastViewed);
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
