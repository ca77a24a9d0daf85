/*
 * Defines editor actions that run against an EventTriggerAdapter. One stores an integer local
 * variable. The loop actions set an iterator value on the adapter and then run their nested
 * actions in list order once for each unit, each item, or each index from 0 up to Count minus 1.
 */
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("设置临时变量")]
    public class SetLocalVarAction : AbstractAction
    {
        [Desc("变量名")]
        public string Key;
        [Desc("值")]
        public int Value;

        public override void DoAction(EventTriggerAdapter api)
        {
            api.SetLocalVar(Key, Value);
        }
    }

    /// <summary>
    /// Runs its own actions in order once for each value it iterates.
    /// </summary>
    public abstract class AbstractLoopAction : AbstractAction
    {
        [Desc("动作")]
        public List<AbstractAction> Actions = new List<AbstractAction>();

        protected void DoActions(EventTriggerAdapter api)
        {
            foreach (var e in Actions)
            {
                // Null entries in the list are skipped.
                if (e != null)
                {
                    e.DoAction(api);
                }
            }
        }
    }

    [Desc("遍历单位")]
    public class ForEachUnitAction : AbstractLoopAction
    {
        public override void DoAction(EventTriggerAdapter api)
        {
            // Iterates over a copy, so nested actions that add or remove units do not disturb the
            // loop, and units added during the loop are not visited.
            foreach (var u in new List<InstanceUnit>(api.ZoneAPI.Units))
            {
                api.SetIteratorUnit(u);
                DoActions(api);
            }
        }
    }

    [Desc("遍历道具")]
    public class ForEachItemAction : AbstractLoopAction
    {
        public override void DoAction(EventTriggerAdapter api)
        {
            // A copy for the same reason as the unit loop.
            foreach (var item in new List<InstanceItem>(api.ZoneAPI.Items))
            {
                api.SetIteratorItem(item);
                DoActions(api);
            }
        }
    }

    [Desc("循环")]
    public class ForLoopAction : AbstractLoopAction
    {
        [Desc("次数")]
        public int Count;

        public override void DoAction(EventTriggerAdapter api)
        {
            // A Count of 0 or less runs nothing; a Count of 3 runs the actions with 0, 1 and 2.
            for (int i = 0; i < Count; i++)
            {
                api.SetIteratorInt32(i);
                DoActions(api);
            }
        }
    }
}
