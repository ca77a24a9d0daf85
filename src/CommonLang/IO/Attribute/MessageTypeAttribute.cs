namespace CommonLang.IO.Attribute
{
    /// <summary>
    /// The type code a message is known by on the wire.
    /// </summary>
    public class MessageTypeAttribute : System.Attribute
    {
        public MessageTypeAttribute(int messageType)
        {
            MessageType = messageType;
        }

        public int MessageType { get; private set; }
    }
}
