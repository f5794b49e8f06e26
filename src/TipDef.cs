/// <summary>
/// A game tip, shown from the given keeper level on; its text is the localized string locCode names.
/// </summary>
[System.Serializable]
public class TipDef
{
    public int uid;
    public int unlockLevel;
    public string locCode;

    public string TipString
    {
        get { return Localization.Instance.GetText(locCode); }
    }
}
