/// <summary>
/// The order NumericComparer sorts numbers in; the value is the sign it gives.
/// </summary>
public enum OrderType
{
    Descending = 1,
    Ascending = -1
}
