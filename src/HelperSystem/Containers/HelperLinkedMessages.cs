/*
 * Static lookup from a message type to its linked messages, built once in the static constructor.
 * It has three entries, each pairing a workbench-placed message with one inventory-open message.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HelperSystem.Containers
{
    public static class HelperLinkedMessages
    {
        internal class LinkedMessage
        {
            public HelperMessageType MessageType;
            public List<HelperMessageType> LinkedMessages;
        }

        private static List<LinkedMessage> _messages;

        static HelperLinkedMessages()
        {
            _messages = new List<LinkedMessage>
            {
                new LinkedMessage()
                {
                    MessageType = HelperMessageType.WorkbenchEatPlaced,
                    LinkedMessages = new List<HelperMessageType>()
                    {
                        HelperMessageType.InventoryOpenEat
                    }
                },
                new LinkedMessage()
                {
                    MessageType = HelperMessageType.WorkbenchSmithyPlaced,
                    LinkedMessages = new List<HelperMessageType>()
                    {
                        HelperMessageType.InventoryOpenWeapons
                    }
                },
                new LinkedMessage()
                {
                    MessageType = HelperMessageType.WorkbenchWoodPlaced,
                    LinkedMessages = new List<HelperMessageType>()
                    {
                        HelperMessageType.InventoryOpenConstructions
                    }
                },
            };
        }

        /// <summary>
        /// Linear search that returns the first entry with a matching type. It returns the stored
        /// list itself, so changes a caller makes alter the table. Types with no entry return null,
        /// so callers must check before iterating.
        /// </summary>
        public static List<HelperMessageType> GetLinkedMessages(HelperMessageType message)
        {
            LinkedMessage linkedMessage = _messages.Find(msg => msg.MessageType == message);
            if (linkedMessage != null)
            {
                return linkedMessage.LinkedMessages;
            }
            return null;
        }
    }
}
