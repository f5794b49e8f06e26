/*
 * Delivers pending mail to the player's mailbox from two sources. The first is configured mail
 * reward events, each posted once by remembering its id in the profile. The second is finished
 * game events, whose rank is refreshed before any reward mail is built. CheckForMail is the entry
 * point and does nothing without an online account, and game event mail is added later, in the
 * rank callback, not during the loop.
 */
using UnityEngine;
using Secure;
using Renromex.LiNK;
using Renromex.LiNK.ActionResults;
using System.Collections.Generic;

public class PostManPat : MonoBehaviour
{
    //Main Entrance for this class.
    public static void CheckForMail()
    {
        if ( TKProfileService.getSingleton().Player.LiNKAccount == null )
        {
            return;
        }

        //In-App Mail postings
        List<SKUEvent> mailRewardEvents = SKUSettings.Instance.GetEvents( SKUEventType.MailReward, true );

        foreach ( SKUEvent skuEvent in mailRewardEvents )
        {
            // Event ids already in postedRewardMail are skipped, so each reward event is mailed at
            // most once per profile.
            bool alreadyProcessed = false;
            foreach( string postedID in PlayerProfile.Instance.postedRewardMail )
            {
                if ( skuEvent.id == postedID )
                {
                    alreadyProcessed = true;
                    break;
                }
            }

            if( alreadyProcessed )
            {
                continue;
            }

            SKUMailRewardEvent rewardEvent = ( SKUMailRewardEvent ) skuEvent;

            BaseMail mail = new BaseMail();
            mail.Init( rewardEvent.mailTitle, rewardEvent.mailMessage, rewardEvent.GetLootSet() );

            PlayerProfile.Instance.mailbox.AddRewardMail( mail );
            PlayerProfile.Instance.postedRewardMail.Add( rewardEvent.id );

            PlayerProfile.Instance.Save(); //<-We are saving in-case of crash.
        }


        //GameEvent PostMaster
        List<GameEvent> gameEvents = PlayerProfile.Instance.gameEventManager.GetAllGameEvents( false );
        foreach ( GameEvent gameEvent in gameEvents )
        {
            if ( gameEvent.NeedsMailSent() )
            {
                // Prestige event mail is skipped for players outside a guild or who joined their
                // guild after the event ended.
                if(gameEvent.skuEvent.type == SKUEventType.Prestige )
                {
                    if (!PlayerProfile.Instance.guildData.IsInGuild() )
                    {
                        continue;
                    }
                    if(PlayerProfile.Instance.guildData.joinedGuildDate > gameEvent.skuEvent.endDate)
                    {
                        continue;
                    }
                    
                }
                gameEvent.RefreshRank( GameEventScoreLoaded );
            }
        }
    }

    static void GameEventScoreLoaded( bool success, GameEvent gameEvent )
    {
        if ( !success )
        {
            return;
        }

        // Stops a second send when the event has already been processed.
        if ( gameEvent.eventCompleteProcessed )
        {
            return;
        }

        int rewardIndex = gameEvent.GetCompletedRewardIndex();

        // A negative index means no reward tier was reached; SentMailForItem and the save still
        // run either way.
        if ( rewardIndex >= 0 )
        {
            GameEventRewardMail mail = new GameEventRewardMail();
            mail.Init( gameEvent, rewardIndex, PlayerProfile.Instance.lordLevel );

            PlayerProfile.Instance.mailbox.AddGameEventReward( mail );
        }
        gameEvent.SentMailForItem();

        PlayerProfile.Instance.Save();
    }
}
