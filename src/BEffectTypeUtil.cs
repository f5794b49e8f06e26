/// <summary>
/// Duration multiplier by effect type: Stat effects use 1, and every other type uses the shared
/// DOTInterval.
/// </summary>
public class BEffectTypeUtil {
    public static float DOTInterval = 1f;
    public static float HealthRegenInterval = 1f;

    public static float GetDurationMultiplier(BEffectType type) {
        if (type == BEffectType.Stat) {
            return 1f;
        }else{
            return DOTInterval;
        }
    }
}
