using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Secure;

/// <summary>
/// The member list of a guild screen: a row per member (name, keeper level, prestige, and
/// whether leader or waiting for approval), in the order the player picked with the sort
/// button (kept in the profile).
/// </summary>
public class GuildMemberPanel : MonoBehaviour
{
	public GameObject content;
	public TextMeshProUGUI memberRowPrefab;
	public TextMeshProUGUI membersCountTxt;
	public Button sortBtn;
	public TextMeshProUGUI sortBtnTxt;

	Guild guild;

	void Awake()
	{
		sortBtn.onClick.AddListener(SortClicked);
	}

	public void Init()
	{
		guild = null;
		foreach (Transform row in content.transform)
		{
			Destroy(row.gameObject);
		}
		membersCountTxt.text = string.Empty;
		sortBtnTxt.text = GuildMemberSortTypeParser.ToString(PlayerProfile.Instance.currGuildSortType);
	}

	public void UpdateVis(Guild guild)
	{
		Init();
		this.guild = guild;
		membersCountTxt.text = guild.numMembers + "/" + guild.maxMembers;

		List<GuildMember> members = new List<GuildMember>(guild.members);
		members.Sort(Compare);
		foreach (GuildMember member in members)
		{
			TextMeshProUGUI row = Instantiate(memberRowPrefab);
			row.transform.SetParent(content.transform, false);
			row.gameObject.SetActive(true);
			row.text = RowText(member);
		}
	}

	string RowText(GuildMember member)
	{
		string text = member.displayName + "  " + Localization.Instance.GetFormatedText("Heroes.HeroesDlg.HeroLevel", "Level", member.lordLevel.ToString()) + "  " + member.prestige.ToString("N0");
		if (member.IsLeader())
		{
			text += "  " + Localization.Instance.GetText("GuildsDlg.Member.Leader");
		}
		else if (member.IsJoinPending())
		{
			text += "  " + Localization.Instance.GetText("GuildsDlg.Member.Pending");
		}
		return text;
	}

	static int RankOrder(GuildMember member)
	{
		return member.IsLeader() ? 0 : member.IsJoinPending() ? 2 : 1;
	}

	int Compare(GuildMember a, GuildMember b)
	{
		switch (PlayerProfile.Instance.currGuildSortType)
		{
			case GuildMemberSortType.Prestige:
				return b.prestige.CompareTo(a.prestige);
			case GuildMemberSortType.KeeperLevel:
				return b.lordLevel.CompareTo(a.lordLevel);
			case GuildMemberSortType.Name:
				return string.Compare(a.displayName, b.displayName, System.StringComparison.OrdinalIgnoreCase);
			case GuildMemberSortType.LastOnline:
				return b.lastOnline.CompareTo(a.lastOnline);
			default:
				return RankOrder(a).CompareTo(RankOrder(b));
		}
	}

	void SortClicked()
	{
		SoundManager.PlaySFX(AudioEffectType.UI_CLICK1);
		PlayerProfile.Instance.currGuildSortType++;
		if (PlayerProfile.Instance.currGuildSortType == GuildMemberSortType.MaxValue)
		{
			PlayerProfile.Instance.currGuildSortType = GuildMemberSortType.Default;
		}
		PlayerProfile.Instance.Save(false);
		if (guild != null)
		{
			UpdateVis(guild);
		}
		else
		{
			sortBtnTxt.text = GuildMemberSortTypeParser.ToString(PlayerProfile.Instance.currGuildSortType);
		}
	}
}
