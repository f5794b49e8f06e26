/// <summary>
/// Status codes for one participant in a real-time multiplayer match, with explicit numbers 0 to 6
/// so each code is a fixed integer. The codes fall into invitation states (not invited yet,
/// invited, declined), presence states (joined, left) and end states (finished, unresponsive).
/// </summary>
public enum GP_RTM_ParticipantStatus {
	/**
	 * Participant was not invited to the match via a push notification. This
	 * may occur if the participant is using an old client that does not support
	 * push notifications, or if a push notification could not be delivered
	 * for some other reason.
	 */
	STATUS_NOT_INVITED_YET = 0,

	/**
	 * Participant has been invited to the match but he or she neither gave nor
	 * rejected the invitation yet.
	 */
	STATUS_INVITED = 1,

	/**
	 * Participant joined the match.
	 */
	STATUS_JOINED = 2,

	/**
	 * Participant declined the invitation for the match.
	 */
	STATUS_DECLINED = 3,

	/**
	 * Participant joined the match but then left.
	 */
	STATUS_LEFT = 4,

	/**
	 * Match has ended and participant indicated that he or she crossed the finish
	 * line. Note that this does not mean that the participant won the match, but
	 * only that he or she successfully completed it.
	 */
	STATUS_FINISHED = 5,

	/**
	 * Participant did not declare the match complete and failed to report results
	 * to the server and wasn't communicating with other participants after
	 * a period of time.
	 */
	STATUS_UNRESPONSIVE = 6
}
