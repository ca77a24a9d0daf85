/*
 * Binds triggers to the events of one unit found by name. AbstractSpecifyUnitTrigger resolves the
 * unit through api.ZoneAPI.getUnitByName when Listen runs, and each subclass adds one adapter
 * handler to one event of that unit, covering its life, its items and its buffs. The handlers are
 * attached to the instance found at that moment, so a unit of the same name that appears later is
 * not watched by them.
 */
using CommonAI.Zone.Instance;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    /// <summary>
    /// Listens to the unit named UnitName, which must be in the zone when the scene starts.
    /// </summary>
    public abstract class AbstractSpecifyUnitTrigger : AbstractTrigger
    {
        [Desc("单位名")]
        public string UnitName;

        protected InstanceUnit GetUnit(EventTriggerAdapter api)
        {
            return api.ZoneAPI.getUnitByName(UnitName);
        }
    }

    [Desc("指定单位激活")]
    public class SpecifyUnitActivatedTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnActivated += api.onSpecifyUnitActivated;
        }
    }

    [Desc("指定单位攻击")]
    public class SpecifyUnitAttackTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // The attack event is raised on the attacker: in the scene tests, a hit from a on b
            // logs a.attack before b.damaged.
            GetUnit(api).OnAttack += api.onSpecifyUnitAttack;
        }
    }

    [Desc("指定单位受伤")]
    public class SpecifyUnitDamagedTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnDamaged += api.onSpecifyUnitDamaged;
        }
    }

    [Desc("指定单位死亡")]
    public class SpecifyUnitDeadTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // In the scene tests this fires once per death, on the lethal hit, and not on later
            // hits to the dead unit. It runs before the zone-wide UnitDeadTrigger.
            GetUnit(api).OnDead += api.onSpecifyUnitDead;
        }
    }

    [Desc("指定单位复活")]
    public class SpecifyUnitRebirthTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnRebirth += api.onSpecifyUnitRebirth;
        }
    }

    [Desc("指定单位拾取道具")]
    public class SpecifyUnitGotInstanceItemTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnGotInstanceItem += api.onSpecifyUnitGotInstanceItem;
        }
    }

    [Desc("指定单位获得背包道具")]
    public class SpecifyUnitGotInventoryItemTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            // The scene tests expect gain, use and loss to log only when something is actually
            // added, used or removed; removing or using an item the unit lacks logs nothing.
            GetUnit(api).OnGotInventoryItem += api.onSpecifyUnitGotInventoryItem;
        }
    }

    [Desc("指定单位失去背包道具")]
    public class SpecifyUnitLostInventoryItemTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnLostInventoryItem += api.onSpecifyUnitLostInventoryItem;
        }
    }

    [Desc("指定单位使用道具")]
    public class SpecifyUnitUseItemTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnUseItem += api.onSpecifyUnitUseItem;
        }
    }

    [Desc("指定单位获得Buff")]
    public class SpecifyUnitGotBuffTrigger : AbstractSpecifyUnitTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetUnit(api).OnGotBuff += api.onSpecifyUnitGotBuff;
        }
    }
}
