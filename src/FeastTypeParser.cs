/// <summary>
/// Maps each of three feast types to localized text from FeastHallDlg keys; any other value yields
/// the fixed string "Unknown Feast".
/// </summary>
public class FeastTypeParser
{
	public static string GetString(FeastType type)
	{
		switch(type){
			case FeastType.SmallFeast: return Localization.Instance.GetText("FeastHallDlg.SmallFeast");
			case FeastType.LargeFeast: return Localization.Instance.GetText("FeastHallDlg.LargeFeast");
			case FeastType.GrandFeast: return Localization.Instance.GetText("FeastHallDlg.GrandFeast");
				default: return "Unknown Feast";
		}
	}
}
