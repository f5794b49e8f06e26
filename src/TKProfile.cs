/*
 * On a play-session conflict, shows a localised native message and returns a promise that resolves
 * when the message completes; nothing here rejects it.
 */
using Renromex.Players;

public class  TKProfile : Player<string>
{			
    public TKProfile() {
        PlaySessionConflictEvent += () => { 
            return new RSG.Promise((resolve, reject) => {
                MobileNativeMessage msg = new MobileNativeMessage( Localization.Instance.GetText("TitleMenu.Conflict.Title"), 
					Localization.Instance.GetText("TitleMenu.Conflict.Message"), 
					Localization.Instance.GetText("TitleMenu.Conflict.Ok"));
                msg.OnComplete += resolve;
            });
        };
    }
}
