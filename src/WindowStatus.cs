/// <summary>
/// Where a sliding panel is in its transition. Hidden comes first, so it is the default.
/// </summary>
public enum WindowStatus
{
    Hidden,
    TurningOn,
    OnScreen,
    TurningOff
}
