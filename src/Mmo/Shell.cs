using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mmo.Shell
{
    /// <summary>
    /// A debug command shell: commands are methods that registrars add by name when the shell
    /// initializes.
    /// </summary>
    public class Shell
    {
        private readonly Dictionary<string, KeyValuePair<object, MethodInfo>> _commands =
            new Dictionary<string, KeyValuePair<object, MethodInfo>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Called by Initialize, each with this shell, to add commands.
        /// </summary>
        public event Action<Shell> Registrar;

        public void Initialize()
        {
            if (Registrar != null)
            {
                Registrar(this);
            }

            Debug.LogFormat("[Shell] {0} commands: {1}", _commands.Count, string.Join(", ", _commands.Keys));
        }

        /// <summary>
        /// A later command with the same name replaces an earlier one.
        /// </summary>
        public void AddCommand(string name, object target, MethodInfo method)
        {
            _commands[name] = new KeyValuePair<object, MethodInfo>(target, method);
        }
    }

    /// <summary>
    /// Registers every public method that a command bean declares, under the method's name.
    /// </summary>
    public class StandardMethodTargetRegistrar
    {
        private readonly List<object> _beans = new List<object>();

        public void AddCommandBean(object bean)
        {
            if (bean != null)
            {
                _beans.Add(bean);
            }
        }

        public void Register(Shell shell)
        {
            foreach (var bean in _beans)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
                foreach (var method in bean.GetType().GetMethods(flags))
                {
                    if (!method.IsSpecialName)
                    {
                        shell.AddCommand(method.Name, bean, method);
                    }
                }
            }
        }
    }
}
