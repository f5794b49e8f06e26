using UnityEngine;

public enum TowerMultiplayerCombatState
{
    MigrateHostBucket, // any rooms loaded by players are moved into a single room.
    UploadingClientWallet, // update the client wallet.
    UploadingHostWallet, // update the host wallet.
    PublishedPubSubHistory,
    SubmittedClientLeaderBoard,
    SubmittedHostLeaderBoard,
    Complete
}
