/// <summary>
/// Command bean with an injected GameDefManager, registered in the GM shell.
/// </summary>
public class GmMetadataCommands
{
    [Inject] public GameDefManager GameDefManager { get; set; }
}
