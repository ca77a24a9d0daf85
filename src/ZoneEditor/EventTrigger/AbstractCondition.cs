/*
 * Base for trigger conditions: a false Test stops the adapter before any action runs.
 */
using CommonAI.Zone.ZoneEditor;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("条件")]
    public abstract class AbstractCondition
    {
        public abstract bool Test(EventTriggerAdapter api);
    }
}
