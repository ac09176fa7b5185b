/// <summary>
/// The id and name of one row, as the listing queries return them.
/// </summary>
public struct SQLReturn
{
    public int id;
    public string name;
}
