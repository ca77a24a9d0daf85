/*
 * Base for event sources: Listen receives the adapter when its Start runs.
 */
using CommonAI.Zone.ZoneEditor;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("触发事件")]
    public abstract class AbstractTrigger
    {
        public abstract void Listen(EventTriggerAdapter api);
    }
}
