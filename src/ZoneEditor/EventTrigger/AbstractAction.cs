/*
 * Base for trigger actions, each run by DoAction against the adapter that fired.
 */
using CommonAI.Zone.ZoneEditor;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("动作")]
    public abstract class AbstractAction
    {
        public abstract void DoAction(EventTriggerAdapter api);
    }
}
