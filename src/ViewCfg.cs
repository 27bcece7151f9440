/// <summary>
/// DoConfig receives the view registry during context setup and registers nothing.
/// </summary>
public class ViewCfg
{
    public static void DoConfig(ViewRegistry registry)
    {
    }
}
