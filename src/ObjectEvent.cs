using CommonLang.IO;

namespace CommonAI.Zone
{
    /// <summary>
    /// A message about one zone object; its ID goes first on the wire.
    /// </summary>
    public abstract class ObjectEvent
    {
        public int ObjectID;

        public ObjectEvent()
        {
        }

        public ObjectEvent(int objectID)
        {
            ObjectID = objectID;
        }

        public virtual void WriteExternal(IOutputStream output)
        {
            output.PutS32(ObjectID);
        }

        public virtual void ReadExternal(IInputStream input)
        {
            ObjectID = input.GetS32();
        }
    }

    /// <summary>
    /// Marks a message that is sent to the actor (the player's unit).
    /// </summary>
    public interface ActorMessage
    {
    }
}
