/*
 * After injection, builds a GM shell, registers the player and metadata handlers as command beans,
 * and attaches the registrar before initializing the shell.
 */
using Mmo.Shell;
using strange.extensions.context.api;

public class GmManager
{
    [Inject] public GmPlayerHandler PlayerGmHandler { get; set; }
    [Inject] public GmMetadataCommands MetadataCommands { get; set; }

    [PostConstruct]
    public void Initialize()
    {
        var shell = new global::Mmo.Shell.Shell();
        var accessor = new StandardMethodTargetRegistrar();
        accessor.AddCommandBean(PlayerGmHandler);
        accessor.AddCommandBean(MetadataCommands);
        shell.Registrar += accessor.Register;
        shell.Initialize();
    }
}
