namespace CommonAI.Zone.Instance
{
    /// <summary>
    /// Anything that stands in a zone at a point, with a round body of radius BodyBlockSize.
    /// </summary>
    public abstract class InstanceZoneObject
    {
        public InstanceZone Parent { get; internal set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float BodyBlockSize { get; set; }
    }

    /// <summary>
    /// Bit 1 of result: the object moved. obj: the unit whose body stopped it.
    /// </summary>
    public struct MoveBlockResult
    {
        public int result;
        public InstanceZoneObject obj;
    }

    public class InstanceItem : InstanceZoneObject
    {
        public ItemTemplate Info { get; set; }
    }
}
