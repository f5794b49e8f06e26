/*
 * Holds error, log and received-turn events pushed by callers and passes them on to the relay only
 * when Update runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BMultiplayerRelayEventQueue
{
	public BMultiplayerRelay relay;
	private List<BTurnData> eventOnReceiveTurn = new List<BTurnData>();
	private List<string> eventOnError = new List<string>();
	private List<string> eventOnLog = new List<string>();

	public BMultiplayerRelayEventQueue(BMultiplayerRelay relay)
	{
		this.relay = relay;
	}
	
	public void PushOnError(string msg)
	{
		this.eventOnError.Add(msg);
	}
	
	public void PushOnReceiveTurn(BTurnData turn)
	{
		this.eventOnReceiveTurn.Add(turn);
	}
	
	public void PushOnLog(string msg)
	{
		this.eventOnLog.Add(msg);
	}

	/// <summary>
	/// Delivers every queued error, then every log, then every turn, whatever their push order, and
	/// clears each list after its loop so each event fires once.
	/// </summary>
	public void Update()
	{	
		foreach(var msg in this.eventOnError)
		{
			relay.TriggerOnError(msg);
		}
		this.eventOnError.Clear();
	
		foreach(var msg in this.eventOnLog)
		{
			relay.TriggerOnLog(msg);
		}
		this.eventOnLog.Clear();
		
		foreach(var turn in this.eventOnReceiveTurn)
		{
			relay.TriggerOnReceiveTurn(turn);
		}
		this.eventOnReceiveTurn.Clear();
	}
}
