/*
 * Keeps a one-to-one map between opcode strings and message types in two dictionaries, so lookups
 * work in both directions. AddMapping ignores null arguments and rejects, with a warning, any
 * opcode or type already present, so the two dictionaries always hold the same pairs. Both getters
 * return null for an unknown key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RedGift
{
    public class MessageMapping
    {
        private IDictionary<string, Type> _opCodeKeyMap = new Dictionary<string, Type>();
        private IDictionary<Type, string> _classKeyMap = new Dictionary<Type, string>();

        public void AddMapping(string opCode, Type messageType)
        {
            if (opCode == null || messageType == null)
            {
                return;
            }

            if (_opCodeKeyMap.ContainsKey(opCode))
            {
                Debug.LogWarningFormat("[MessageMapping] AddMapping opCode exists: {0}", opCode);
                return;
            }

            // Both checks run before either Add, so a rejected pair leaves both dictionaries
            // unchanged.
            if (_classKeyMap.ContainsKey(messageType))
            {
                Debug.LogWarningFormat("[MessageMapping] AddMapping messageType exists: {0}", messageType);
                return;
            }

            _opCodeKeyMap.Add(opCode, messageType);
            _classKeyMap.Add(messageType, opCode);
        }

        public string GetMessageOpCode(Type messageClass)
        {
            // A null type makes ContainsKey throw ArgumentNullException rather than return null.
            if (_classKeyMap.ContainsKey(messageClass))
            {
                return _classKeyMap[messageClass];
            }
            return null;
        }

        public Type GetMessageClass(string opCode)
        {
            // A null opCode makes ContainsKey throw ArgumentNullException rather than return null.
            if (_opCodeKeyMap.ContainsKey(opCode))
            {
                return _opCodeKeyMap[opCode];
            }
            return null;
        }

        public void dump()
        {
        }
    }
}
