public enum BShowDialogTemplateType
{
    LEVEL_UP_BUILDING,
}
