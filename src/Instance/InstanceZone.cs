/*
 * Keeps a zone's units, items and name-keyed flags and relays each unit happening to zone-level
 * events. InstanceUnit raises its own event first and then calls the matching internal on-method
 * here. Update runs in a fixed order: it activates pending units, then updates regions, then
 * refreshes each unit's buffs. AddUnit and AddFlag set Parent, which units and regions rely on
 * when they call back into the zone.
 */
using System.Collections.Generic;
using CommonAI.Zone.Instance.Formula;
using CommonLang;

namespace CommonAI.Zone.Instance
{
    /// <summary>
    /// Holds its units, items and flags, and raises what happens to them. Update is its tick: it
    /// activates the units added since the last one, finds who entered or left each region, and
    /// shows the buffs added or removed.
    /// </summary>
    public class InstanceZone
    {
        public delegate void UnitHandler(InstanceZone zone, InstanceUnit unit);
        public delegate void UnitDamagedHandler(InstanceZone zone, InstanceUnit unit, InstanceUnit attacker, int reduceHP, AttackSource attack);
        public delegate void UnitDeadHandler(InstanceZone zone, InstanceUnit unit, InstanceUnit attacker);
        public delegate void UnitItemHandler(InstanceZone zone, InstanceUnit unit, InstanceItem item);
        public delegate void UnitInventoryItemHandler(InstanceZone zone, InstanceUnit unit, ItemTemplate item, int count);
        public delegate void UnitUseItemHandler(InstanceZone zone, InstanceUnit unit, ItemTemplate item, InstanceUnit creater);
        public delegate void UnitGotBuffHandler(InstanceZone zone, InstanceUnit unit, InstanceUnit.BuffState buff);
        public delegate void QuestHandler(InstancePlayer unit, string quest);
        public delegate void QuestStatusHandler(InstancePlayer unit, string quest, string key, string value);

        readonly List<InstanceUnit> mUnits = new List<InstanceUnit>();
        /// <summary>
        /// Units added since the last Update. They are activated in the order they were added; for
        /// example, after adding a, b and c, the next Update activates all three in that order.
        /// </summary>
        readonly List<InstanceUnit> mActivating = new List<InstanceUnit>();
        readonly List<InstanceItem> mItems = new List<InstanceItem>();
        /// <summary>
        /// Keyed by flag name, so a later flag with the same name replaces the earlier one.
        /// </summary>
        readonly HashMap<string, InstanceFlag> mFlags = new HashMap<string, InstanceFlag>();

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IList<InstanceUnit> Units { get { return mUnits; } }
        public IList<InstanceItem> Items { get { return mItems; } }

        public event UnitHandler OnUnitAdded;
        public event UnitHandler OnUnitRemoved;
        public event UnitHandler OnUnitActivated;
        public event UnitDamagedHandler OnUnitDamaged;
        public event UnitDeadHandler OnUnitDead;
        public event UnitHandler OnUnitRebirth;
        public event UnitItemHandler OnTryPickItem;
        public event UnitItemHandler OnUnitGotInstanceItem;
        public event UnitInventoryItemHandler OnUnitGotInventoryItem;
        public event UnitInventoryItemHandler OnUnitLostInventoryItem;
        public event UnitUseItemHandler OnUnitUseItem;
        public event UnitGotBuffHandler OnUnitGotBuff;
        public event QuestHandler OnQuestAccepted;
        public event QuestHandler OnQuestCompleted;
        public event QuestHandler OnQuestDropped;
        public event QuestStatusHandler OnQuestStatusChanged;

        /// <summary>
        /// The unit is activated on the next Update.
        /// </summary>
        public void AddUnit(InstanceUnit unit)
        {
            // Parent is set before OnUnitAdded is raised, so handlers can already reach the zone
            // through the unit.
            unit.Parent = this;
            mUnits.Add(unit);
            mActivating.Add(unit);
            if (OnUnitAdded != null)
                OnUnitAdded(this, unit);
        }

        public void RemoveUnit(InstanceUnit unit)
        {
            // Raises removed only when the unit was in the list.
            if (mUnits.Remove(unit) && OnUnitRemoved != null)
                OnUnitRemoved(this, unit);
        }

        public void AddItem(InstanceItem item)
        {
            item.Parent = this;
            mItems.Add(item);
        }

        public void AddFlag(InstanceFlag flag)
        {
            flag.Parent = this;
            // Put replaces any flag already stored under this name.
            mFlags.Put(flag.Name, flag);
        }

        public InstanceUnit getUnitByName(string name)
        {
            // Returns the first unit with that name, or null when there is none.
            return mUnits.Find(u => u.Name == name);
        }

        public InstanceFlag getFlag(string name)
        {
            InstanceFlag flag;
            mFlags.TryGetValue(name, out flag);
            // Returns null for an unknown name.
            return flag;
        }

        public virtual void Update(int intervalMS)
        {
            // The pending list is copied and cleared before activation, so units added by
            // activation handlers wait for the next Update.
            InstanceUnit[] units = mActivating.ToArray();
            mActivating.Clear();
            foreach (var u in units)
            {
                u.onActivated();
                if (OnUnitActivated != null)
                    OnUnitActivated(this, u);
            }
            // Regions get a snapshot, so they see the units as they stood after activation.
            units = mUnits.ToArray();
            foreach (var flag in mFlags.Values)
            {
                var region = flag as ZoneRegion;
                if (region != null)
                    region.Update(units);
            }
            foreach (var u in mUnits)
            {
                // Buffs added since the last Update become visible here.
                u.Buffs.Refresh();
            }
        }

        /// <summary>
        /// Called by InstanceUnit after it raises its own event; each on-method below relays in the
        /// same way.
        /// </summary>
        internal void onUnitDamaged(InstanceUnit unit, InstanceUnit attacker, int hp, AttackSource source)
        {
            if (OnUnitDamaged != null)
                OnUnitDamaged(this, unit, attacker, hp, source);
        }

        internal void onUnitDead(InstanceUnit unit, InstanceUnit attacker)
        {
            if (OnUnitDead != null)
                OnUnitDead(this, unit, attacker);
        }

        internal void onUnitRebirth(InstanceUnit unit)
        {
            if (OnUnitRebirth != null)
                OnUnitRebirth(this, unit);
        }

        internal void onTryPickItem(InstanceUnit unit, InstanceItem item)
        {
            if (OnTryPickItem != null)
                OnTryPickItem(this, unit, item);
        }

        internal void onUnitGotInstanceItem(InstanceUnit unit, InstanceItem item)
        {
            if (OnUnitGotInstanceItem != null)
                OnUnitGotInstanceItem(this, unit, item);
        }

        internal void onUnitGotInventoryItem(InstanceUnit unit, ItemTemplate item, int count)
        {
            if (OnUnitGotInventoryItem != null)
                OnUnitGotInventoryItem(this, unit, item, count);
        }

        internal void onUnitLostInventoryItem(InstanceUnit unit, ItemTemplate item, int count)
        {
            if (OnUnitLostInventoryItem != null)
                OnUnitLostInventoryItem(this, unit, item, count);
        }

        internal void onUnitUseItem(InstanceUnit unit, ItemTemplate item, InstanceUnit creater)
        {
            if (OnUnitUseItem != null)
                OnUnitUseItem(this, unit, item, creater);
        }

        internal void onUnitGotBuff(InstanceUnit unit, InstanceUnit.BuffState buff)
        {
            if (OnUnitGotBuff != null)
                OnUnitGotBuff(this, unit, buff);
        }

        /// <summary>
        /// Quest events pass the player and quest but not the zone.
        /// </summary>
        internal void onQuestAccepted(InstancePlayer unit, string quest)
        {
            if (OnQuestAccepted != null)
                OnQuestAccepted(unit, quest);
        }

        internal void onQuestCompleted(InstancePlayer unit, string quest)
        {
            if (OnQuestCompleted != null)
                OnQuestCompleted(unit, quest);
        }

        internal void onQuestDropped(InstancePlayer unit, string quest)
        {
            if (OnQuestDropped != null)
                OnQuestDropped(unit, quest);
        }

        internal void onQuestStatusChanged(InstancePlayer unit, string quest, string key, string value)
        {
            if (OnQuestStatusChanged != null)
                OnQuestStatusChanged(unit, quest, key, value);
        }
    }
}
