// Stand-in for outside namespaces that src/ imports but takes nothing from: JSBridge (the JS-to-C#
// bridge of FrameSync/Protocol.cs) and Msg.ClientMessage (the client message protocol). Each needs
// one type so that its using directive resolves.
namespace JSBridge
{
    internal static class Bridge
    {
    }
}

namespace Msg.ClientMessage
{
    internal static class ClientMessage
    {
    }
}
