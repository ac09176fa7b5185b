/// <summary>
/// Which sections Section.GetAll lists: all of them, the top-level ones or the nested ones.
/// </summary>
public enum CategoryType
{
    All,
    Category,
    SubCategory
}
