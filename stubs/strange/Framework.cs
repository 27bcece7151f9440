// Stand-in for StrangeIoC (strange.framework.api / .impl): the binding base shared by the
// injection, command and mediation binders.
using System.Collections.Generic;

namespace strange.framework.api
{
    public interface IBinding
    {
        object key { get; }
        object name { get; }
    }
}

namespace strange.framework.impl
{
    public class Binding : strange.framework.api.IBinding
    {
        public object key { get; set; }
        public object name { get; set; }
        /// <summary>What the key is bound to (command types, mediator types).</summary>
        public readonly List<object> values = new List<object>();
    }
}
