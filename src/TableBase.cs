/// <summary>
/// An empty base type whose only member is a parameterless constructor.
/// </summary>
public class TableBase {

    public TableBase()
    {

    }
}
