/// <summary>
/// Pairs an entity type with a path; MetaEntity has no members.
/// </summary>
public class MetaOption
{
    public System.Type entityClass;
    public string path;
}

public class MetaEntity
{
}
