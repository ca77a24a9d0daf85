/*
 * Binds triggers to zone-wide events, so that any unit in the zone can start the event rather than
 * one named unit. Each Listen adds one adapter handler to an event on api.ZoneAPI, and the
 * handlers differ because each reports a different subject to the event: a unit, an item template,
 * a buff template, or a quest id with a status key and value. In every case the scene tests check,
 * the zone-wide handler runs after the matching single-unit one for the same change.
 */
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("单位加入")]
    public class UnitAddedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // Listen only subscribes, so units added before it runs do not fire this; in the scene
            // tests, units added before Start log no added event.
            api.ZoneAPI.OnUnitAdded += api.onGenericUnitAdded;
        }
    }

    [Desc("单位移除")]
    public class UnitRemovedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitRemoved += api.onGenericUnitRemoved;
        }
    }

    [Desc("单位激活")]
    public class UnitActivatedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitActivated += api.onGenericUnitActivated;
        }
    }

    [Desc("单位受伤")]
    public class UnitDamagedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitDamaged += api.onGenericUnitDamaged;
        }
    }

    [Desc("单位死亡")]
    public class UnitDeadTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // In the scene tests, a dead unit does not fire this again when hit, but after a
            // rebirth the next lethal hit fires it once more.
            api.ZoneAPI.OnUnitDead += api.onGenericUnitDead;
        }
    }

    [Desc("单位复活")]
    public class UnitRebirthTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitRebirth += api.onGenericUnitRebirth;
        }
    }

    [Desc("单位尝试拾取道具")]
    public class TryPickItemTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // In the scene tests this runs first on a pickup: try, then the single-unit got, then
            // the zone-wide got.
            api.ZoneAPI.OnTryPickItem += api.onTryPickItem;
        }
    }

    [Desc("单位拾取道具")]
    public class UnitGotInstanceItemTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitGotInstanceItem += api.onGenericUnitGotInstanceItem;
        }
    }

    [Desc("单位获得背包道具")]
    public class UnitGotInventoryItemTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitGotInventoryItem += api.onGenericUnitGotInventoryItem;
        }
    }

    [Desc("单位失去背包道具")]
    public class UnitLostInventoryItemTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitLostInventoryItem += api.onGenericUnitLostInventoryItem;
        }
    }

    [Desc("单位使用道具")]
    public class UnitUseItemTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitUseItem += api.onGenericUnitUseItem;
        }
    }

    [Desc("单位获得Buff")]
    public class UnitGotBuffTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnUnitGotBuff += api.onGenericUnitGotBuff;
        }
    }

    [Desc("接受任务")]
    public class QuestAcceptedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnQuestAccepted += api.onGenericUnitQuestAccepted;
        }
    }

    [Desc("完成任务")]
    public class QuestCompletedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnQuestCompleted += api.onGenericUnitQuestCompleted;
        }
    }

    [Desc("放弃任务")]
    public class QuestDroppedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // The scene tests drop a quest that was never accepted and still expect this to fire
            // with that quest's id.
            api.ZoneAPI.OnQuestDropped += api.onGenericUnitQuestDropped;
        }
    }

    [Desc("任务状态改变")]
    public class QuestStatusChangedTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // Reports the quest id, status key and value; the tests join them, so setting k to v
            // on q1 reads as q1kv.
            api.ZoneAPI.OnQuestStatusChanged += api.onGenericUnitQuestStatusChanged;
        }
    }
}
