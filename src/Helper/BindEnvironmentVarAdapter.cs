/*
 * Gives value lookups an IEditorValueAdapter that holds only a scene. Templates is read through
 * that scene. This class never assigns the triggering or iterating properties through their
 * private setters, so they keep their default values: null, or 0 for IteratingInt32.
 */
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;

namespace CommonAI.Zone.Helper
{
    public class BindEnvironmentVarAdapter : IEditorValueAdapter
    {
        public BindEnvironmentVarAdapter(EditorScene scene)
        {
            ZoneAPI = scene;
        }

        public TemplateManager Templates
        {
            get { return ZoneAPI.Templates; }
        }

        public EditorScene ZoneAPI { get; private set; }

        public InstanceUnit TriggingUnit { get; private set; }
        public InstanceFlag TriggingFlag { get; private set; }
        public InstanceItem TriggingItem { get; private set; }
        /// <summary>
        /// Region, way point and decoration are type checks on TriggingFlag, and each yields null
        /// unless the flag is of that type.
        /// </summary>
        public ZoneRegion TriggingRegion { get { return TriggingFlag as ZoneRegion; } }
        public ZoneWayPoint TriggingPoint { get { return TriggingFlag as ZoneWayPoint; } }
        public ZoneDecoration TriggingDecoration { get { return TriggingFlag as ZoneDecoration; } }
        public ItemTemplate TriggingItemTemplate { get; private set; }
        public BuffTemplate TriggingBuffTemplate { get; private set; }
        public string TriggingQuestID { get; private set; }

        /// <summary>
        /// No local variables are held here, so every key, null included, returns default(T): 0 for
        /// int and null for a string.
        /// </summary>
        public T GetLocalVarAs<T>(string key)
        {
            return default(T);
        }

        public InstanceUnit IteratingUnit { get; private set; }
        public InstanceItem IteratingItem { get; private set; }
        public int IteratingInt32 { get; private set; }
    }
}
