/// <summary>
/// Setup stages of a real-time multiplayer room, from inviting to active, plus ROOM_VARIANT_DEFAULT
/// at -1, which lies outside the 0 to 3 stages.
/// </summary>
public enum GP_RTM_RoomStatus {
	ROOM_VARIANT_DEFAULT	= -1,

	/**
	 * Room is being set up, inviting players via the server.
	 */
	ROOM_STATUS_INVITING = 0,
	/**
	 * Room is being set up, choosing automatching players on client.
	 */
	ROOM_STATUS_AUTO_MATCHING = 1,
	/**
	 * Room is setting up peer connections between room participants.
	 */
	ROOM_STATUS_CONNECTING = 2,
	/**
	 * Room is ready to be used.
	 */
	ROOM_STATUS_ACTIVE = 3
}
