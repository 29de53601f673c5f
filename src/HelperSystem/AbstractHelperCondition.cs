/*
 * Base for helper conditions: subclasses decide in IsAvailable whether the message in _messageType
 * may be shown.
 */
namespace HelperSystem
{
    public abstract class AbstractHelperCondition : IHelperUnit
    {
        protected HelperMessageType _messageType;

        public abstract bool IsAvailable();

        public HelperMessageType GetHelperMessageID()
        {
            return _messageType;
        }
    }
}
