/// <summary>
/// What the battle camera looks at (set on ACCameraLookAtTargetBehaviour); no script names a value.
/// </summary>
public enum BCameraLookAt
{
}
