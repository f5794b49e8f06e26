/*
 * Links the signed-in Kongregate player to a LiNK account once the player profile has loaded. The
 * title screen is reloaded if the profile already has a LiNK account, if the identity lookup
 * fails, or if the returned LiNKID already belongs to a player slot. Otherwise the identity
 * returned for the Kongregate token is logged in on the current profile. The token is built from
 * the fields on KongregateAPIBehaviour.instance, so this must run after those fields are set.
 */
using System.Collections.Generic;

using Renromex.LiNK;
using Renromex.LiNK.AuthenticationProviders;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Errors;

using Renromex.Framework.Utils;
using Renromex.Players;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KongregateLiNKAccountController
{
    public static void LoginHandler()
    {
        // All work is deferred until the profile service has finished loading and handed over the
        // player.
        NKDontDestroySingleton<TKProfileService>.getSingleton().WaitUntilLoaded.Then(delegate(TKProfile player)
        {
            if (player.LiNKAccount != null)
            {
                NKSingleton<Main>.Instance.ResetAndLoadTitleScreen();
            }
            else
            {
                // Copies the values that ReadUserInfo stored from the latest load or login
                // message.
                KongToken token = new KongToken();
                token.DisplayName = KongregateAPIBehaviour.instance.username;
                token.UserID = KongregateAPIBehaviour.instance.userId;
                token.GameAuthToken = KongregateAPIBehaviour.instance.gameAuthToken;

                NKDontDestroySingleton<TKProfileService>.getSingleton().LiNK.GetIdentity(token, delegate(HttpError error, Identity response)
                {
                    if (error != null)
                    {
                        NKSingleton<Main>.Instance.ResetAndLoadTitleScreen();
                        return;
                    }

                    string LiNKID = response.LiNKID;
                    List<PlayerSlotInfo> slotInfos = NKDontDestroySingleton<TKProfileService>.getSingleton().GetPlayerSlotsInfo();
                    // A matching slot means this LiNK identity is already held locally, so the
                    // title screen is reloaded instead of logging it in on this profile.
                    foreach (PlayerSlotInfo slotInfo in slotInfos)
                    {
                        if (slotInfo.LiNKID != LiNKID)
                            continue;

                        NKSingleton<Main>.Instance.ResetAndLoadTitleScreen();
                        
                        return;
                    }

                    // Copies the identity into the login model field by field, with nkapiID taking
                    // the LiNKID and the session carrying SessionID.
                    player.LiNKAccountController.LogPlayerIn(new LoginResponseModel()
                    {
                        user = new UserModel()
                        {
                            nkapiID = response.LiNKID,
                            displayName = response.DisplayName,
                            avatar = response.Avatar,
                            clan = response.Clan,
                            continent = response.Continent,
                            country = response.Country,
                            email = response.Email,
                            online = response.Online,
                            onlineApp = response.OnlineApp,
                            providersAvailable = response.ProvidersAvailable
                        },
                        session = new SessionModel()
                        {
                            sessionID = response.SessionID
                        }
                    });
                });
            }
        });
    }
}
