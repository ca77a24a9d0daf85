/*
 * Declares read-only context for editor value lookups: templates, the scene, the Trigging and
 * Iterating objects, and local variables by key.
 */
using CommonAI.Zone.Instance;

namespace CommonAI.Zone.ZoneEditor {
    public interface IEditorValueAdapter {
        TemplateManager Templates { get; }
        EditorScene ZoneAPI { get; }

        InstanceUnit TriggingUnit { get; }
        InstanceFlag TriggingFlag { get; }
        InstanceItem TriggingItem { get; }
        ZoneRegion TriggingRegion { get; }
        ZoneWayPoint TriggingPoint { get; }
        ZoneDecoration TriggingDecoration { get; }

        ItemTemplate TriggingItemTemplate { get; }
        BuffTemplate TriggingBuffTemplate { get; }
        string TriggingQuestID { get; }

        InstanceUnit IteratingUnit { get; }
        InstanceItem IteratingItem { get; }
        int IteratingInt32 { get; }

        /// <summary>
        /// The interface fixes no behaviour for a missing key or a wrong T; each implementation
        /// decides it.
        /// </summary>
        T GetLocalVarAs<T>(string key);
    }
}
