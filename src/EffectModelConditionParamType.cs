public enum EffectModelConditionParamType
{
    Chance,
    SelfHPLessThanPercent,
    TargetHPLessThanPercent,
}
