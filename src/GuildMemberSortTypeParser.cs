/*
 * Maps a guild member sort type to localized text by appending the enum value's name to a fixed
 * key prefix.
 */
using Renromex.Framework.Utils.Localisation;
using System;

public class GuildMemberSortTypeParser
{
    public static string ToString(GuildMemberSortType type)
    {
        return Localization.Instance.GetText("Enum.GuildMemberSort." + type.ToString());
    }
}
