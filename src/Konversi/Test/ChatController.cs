/*
 * Turns typed slash commands into chat actions and shows socket traffic. parseLineAsCommand picks
 * a handler from the actions table by command word. The handler fires onNewLine, calls the router,
 * or opens or closes its connection. currentRoom is shared state: join and use set it, leave
 * resets it, and send reads it. The other methods are callbacks that log to the console and write
 * to display.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Konversi.Methods;
using Konversi.Routers;
using Konversi.Messages;

namespace Konversi.Test
{
	public class ChatController<T> : MonoBehaviour where T : ChatRoomRouter
	{
		public Text display;
		public InputField input;
		public InputEvent onNewLine;

		public T router;

		protected Dictionary<string, InputHandler> actions;

		/// <summary>
		/// Split keeps the captured command word: "/join red" gives ["", "join", "red"] and "/open"
		/// gives ["", "open", ""]. A line with no slash gives one element and is ignored.
		/// </summary>
		private Regex commandRegex = new Regex(@"\/(\w+)\s?");

		private string currentRoom = "lobby";
		
		public ChatController()
		{
			// The delegates read router and onNewLine only when they run, so fields that Unity
			// assigns after construction are set by then.
			actions = new Dictionary<string, InputHandler>();
			actions.Add("send", delegate(string msg) {
				onNewLine.Invoke(msg, currentRoom);
			});
			actions.Add("join", delegate(string roomID) {
				currentRoom = roomID;
				router.JoinRoom(roomID);
			});
			// Goes back to lobby whichever room is named, even if it is not currentRoom.
			actions.Add("leave", delegate(string roomID) {
				currentRoom = "lobby";
				router.LeaveRoom(roomID);
			});
			// Only changes the room used by send; the router is not told.
			actions.Add("use", delegate(string roomID) {
				currentRoom = roomID;
			});
			actions.Add("open", delegate(string msg) {
				router.connection.Open();
			});
			actions.Add("close", delegate(string msg) {
				router.connection.Close();
			});
		}
		
		public void ClearInputField() {
			input.text = string.Empty;
			input.ActivateInputField();
		}

		// socket message callbacks
		public void printMessage(string evt, string id, string from, string message)
		{
			// Replaces the whole display, while the Print methods below append to it.
			display.text = message;
		}
		public void logMessage(string evt, string id, string from, string message)
		{
			var format = "event: {0}; id: {1}; from: {2}; message: {3}";
			Debug.Log(string.Format(format, new object[]{evt, id, from, message}));
		}
		public void logMessage(string evt, string id, string from, List<object> message)
		{
			var format = "event: {0}; id: {1}; from: {2}; message: {3}";
			Debug.Log(string.Format(format, new object[]{evt, id, from, message}));
		}

		public void logError(int code, string message)
		{
			var format = "ERROR code: {0}; message: {1}";
			Debug.Log(string.Format(format, code, message));
		}

		// registered input line callback
		public void parseLineAsCommand(string line)
		{
			var parse = commandRegex.Split(line);
			InputHandler action = null;
			
			// get command key
			if (parse.Length > 1 && actions.TryGetValue(parse[1], out action)) {
				var args = parse[2];
				if (args.Length <= 0) {
					args = string.Empty;
				}
				action(parse[2]);
			}
		}
		public void DebugMessage(string evt, Message<string> msg)
		{
			Debug.Log(msg.ToString());
		}
		public void PrintEventType(string evt, Message<string> msg)
		{
			// log message data
			var format = evt;
			// With a null message only the event name is shown, e.g. "connect\n".
			if (msg != null) {
				format += ": " + msg.from;
			}
			format += "\n";
			Debug.Log(format);
			
			// print to display
			display.text += format;
		}
		public void PrintMessage(string evt, Message<string> msg)
		{
			// log message data
			Debug.Log(msg.ToString());
			
			// print to display
			display.text += msg.from + ": " + msg.body + "\n";
		}
	}
}
