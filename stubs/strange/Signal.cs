// Stand-in for StrangeIoC (strange.extensions.signal.impl): src/ only imports the namespace
// (ListView.cs); no signal member is called.
namespace strange.extensions.signal.impl
{
    public class Signal { }
}
