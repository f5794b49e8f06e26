/*
 * Declares an empty service class whose behaviour comes only from the singleton base it inherits,
 * typed on TKProfileService.
 */
using Renromex.LiNK;
using Renromex.LiNK.Errors;
using Renromex.Server;
using Renromex.Framework.Utils;
using Renromex.Framework.GameData.Models;
using Renromex.LiNK.DataModels;
using Renromex.LiNK.Registration;

public class LiNKService : Renromex.Framework.Utils.NKDontDestroySingleton<TKProfileService>
{

}
