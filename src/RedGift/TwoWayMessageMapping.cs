/*
 * Pairs two MessageMapping instances so that one opcode maps to a client-to-server type and a
 * server-to-client type. AddMapping writes the opcode to both sides, but a null type or a
 * duplicate is skipped only on the side it affects, so the two sides can hold different sets of
 * opcodes.
 */
using System;

namespace RedGift
{
    public class TwoWayMessageMapping
    {
        private MessageMapping _csMapping = new MessageMapping();
        private MessageMapping _scMapping = new MessageMapping();

        public void AddMapping(string opCode, Type csMsgType, Type scMsgType)
        {
            _csMapping.AddMapping(opCode, csMsgType);
            _scMapping.AddMapping(opCode, scMsgType);
        }

        public MessageMapping CsMapping
        {
            get
            {
                return _csMapping;
            }
        }

        public MessageMapping ScMapping
        {
            get
            {
                return _scMapping;
            }
        }
    }
}
