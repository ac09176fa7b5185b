/// <summary>
/// An object PoolingController hands out and takes back: DoReset clears it when it returns to the
/// pool, DoActivate prepares it when it is handed out again.
/// </summary>
public interface IPoolable
{
    void DoReset();
    void DoActivate();
}
