/// <summary>
/// The windows MainWindow switches between. The main list comes first.
/// </summary>
public enum WindowType
{
    MainList,
    CreateObject,
    CreateSection,
    Credits,
    Donate
}
