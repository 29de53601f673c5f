namespace HelperSystem
{
    /// <summary>
    /// A condition, action or message config that belongs to one hint message type; the
    /// controller pairs them by this id.
    /// </summary>
    public interface IHelperUnit
    {
        HelperMessageType GetHelperMessageID();
    }
}
