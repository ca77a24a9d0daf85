using System;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance.Formula;
using CommonLang;

namespace CommonAI.Zone.Instance
{
    /// <summary>
    /// A unit in a zone: it moves, takes hits, picks items, holds an inventory and buffs. Each
    /// happening raises the unit's own event, then its zone's.
    /// </summary>
    public class InstanceUnit : InstanceZoneObject
    {
        public delegate void UnitHandler(InstanceUnit unit);
        public delegate void HitHandler(InstanceUnit unit, InstanceUnit other, int hp, AttackSource source);
        public delegate void DeadHandler(InstanceUnit unit, InstanceUnit attacker);
        public delegate void GotInstanceItemHandler(InstanceUnit unit, InstanceItem item);
        public delegate void InventoryItemHandler(InstanceUnit unit, ItemTemplate item);
        public delegate void UseItemHandler(InstanceUnit unit, ItemTemplate item, InstanceUnit creater);
        public delegate void GotBuffHandler(InstanceUnit unit, BuffState buff);

        public class BuffState
        {
            public BuffState(int id, BuffTemplate data)
            {
                ID = id;
                Data = data;
            }

            public int ID { get; private set; }
            public BuffTemplate Data { get; private set; }
        }

        readonly HashMap<ItemTemplate, int> mInventory = new HashMap<ItemTemplate, int>();
        int mBuffID;

        public InstanceUnit(string name, int maxHP)
        {
            Name = name;
            MaxHP = maxHP;
            HP = maxHP;
            RandomN = new Random();
            Buffs = new BuffMap();
        }

        public string Name { get; private set; }
        public int MaxHP { get; private set; }
        public int HP { get; private set; }
        public float Direction { get; private set; }
        public Random RandomN { get; private set; }
        public BuffMap Buffs { get; private set; }

        public event UnitHandler OnActivated;
        public event HitHandler OnAttack;
        public event HitHandler OnDamaged;
        public event DeadHandler OnDead;
        public event UnitHandler OnRebirth;
        public event GotInstanceItemHandler OnGotInstanceItem;
        public event InventoryItemHandler OnGotInventoryItem;
        public event InventoryItemHandler OnLostInventoryItem;
        public event UseItemHandler OnUseItem;
        public event GotBuffHandler OnGotBuff;

        public void faceTo(float x, float y)
        {
            Direction = RTS.MathVector.getDegree(x - X, y - Y);
        }

        /// <summary>
        /// One step toward (x, y). It does not move when the step would bring its body into another
        /// unit's body; a step away from a body it already touches is not blocked.
        /// </summary>
        public MoveBlockResult moveBlockTo(float x, float y, float speedSEC, int intervalMS)
        {
            MoveBlockResult result = new MoveBlockResult();
            RTS.Vector2 p = getStep(x, y, speedSEC, intervalMS);
            foreach (var u in Parent.Units)
            {
                float d = RTS.MathVector.getDistance(u.X, u.Y, p.x, p.y);
                if (u != this && d < u.BodyBlockSize + BodyBlockSize && d < RTS.MathVector.getDistance(u.X, u.Y, X, Y))
                {
                    result.obj = u;
                    return result;
                }
            }
            X = p.x;
            Y = p.y;
            result.result = 1;
            return result;
        }

        /// <summary>
        /// One step toward (x, y) through anything; true once the unit stands on it.
        /// </summary>
        public bool moveImpactTo(float x, float y, float speedSEC, int intervalMS)
        {
            RTS.Vector2 p = getStep(x, y, speedSEC, intervalMS);
            X = p.x;
            Y = p.y;
            return X == x && Y == y;
        }

        /// <summary>
        /// Where a step of speedSEC * intervalMS / 1000 toward (x, y) ends; exactly (x, y) when it
        /// is within the step.
        /// </summary>
        RTS.Vector2 getStep(float x, float y, float speedSEC, int intervalMS)
        {
            float step = speedSEC * intervalMS / 1000;
            if (RTS.MathVector.getDistance(X, Y, x, y) <= step)
            {
                return new RTS.Vector2(x, y);
            }
            var p = new RTS.Vector2(X, Y);
            RTS.MathVector.movePolar(p, RTS.MathVector.getDegree(x - X, y - Y), step);
            return p;
        }

        internal void onActivated()
        {
            if (OnActivated != null)
                OnActivated(this);
        }

        /// <summary>
        /// Only the hit that takes HP to 0 raises dead.
        /// </summary>
        public void takeDamage(InstanceUnit attacker, int hp, AttackSource source)
        {
            bool alive = HP > 0;
            HP = Math.Max(0, HP - hp);
            if (attacker != null && attacker.OnAttack != null)
                attacker.OnAttack(attacker, this, hp, source);
            if (OnDamaged != null)
                OnDamaged(this, attacker, hp, source);
            Parent.onUnitDamaged(this, attacker, hp, source);
            if (alive && HP == 0)
            {
                if (OnDead != null)
                    OnDead(this, attacker);
                Parent.onUnitDead(this, attacker);
            }
        }

        public void rebirth()
        {
            HP = MaxHP;
            if (OnRebirth != null)
                OnRebirth(this);
            Parent.onUnitRebirth(this);
        }

        public void pickItem(InstanceItem item)
        {
            Parent.onTryPickItem(this, item);
            Parent.Items.Remove(item);
            if (OnGotInstanceItem != null)
                OnGotInstanceItem(this, item);
            Parent.onUnitGotInstanceItem(this, item);
        }

        public void addInventoryItem(ItemTemplate item, int count)
        {
            int held;
            mInventory.TryGetValue(item, out held);
            mInventory.Put(item, held + count);
            if (OnGotInventoryItem != null)
                OnGotInventoryItem(this, item);
            Parent.onUnitGotInventoryItem(this, item, count);
        }

        /// <summary>
        /// Raises lost only when some of the item is held.
        /// </summary>
        public void removeInventoryItem(ItemTemplate item, int count)
        {
            count = takeInventoryItem(item, count);
            if (count > 0)
            {
                if (OnLostInventoryItem != null)
                    OnLostInventoryItem(this, item);
                Parent.onUnitLostInventoryItem(this, item, count);
            }
        }

        /// <summary>
        /// Uses up one held item; nothing happens when none is held.
        /// </summary>
        public void useItem(ItemTemplate item, InstanceUnit creater)
        {
            if (takeInventoryItem(item, 1) > 0)
            {
                if (OnUseItem != null)
                    OnUseItem(this, item, creater);
                Parent.onUnitUseItem(this, item, creater);
            }
        }

        /// <summary>
        /// Takes up to count of what is held and returns how many were taken.
        /// </summary>
        int takeInventoryItem(ItemTemplate item, int count)
        {
            int held;
            mInventory.TryGetValue(item, out held);
            count = Math.Min(count, held);
            mInventory.Put(item, held - count);
            return count;
        }

        /// <summary>
        /// The buff shows in Buffs.Values after the zone's next Update.
        /// </summary>
        public void addBuff(BuffTemplate template)
        {
            var buff = new BuffState(++mBuffID, template);
            Buffs.AddObject(buff);
            if (OnGotBuff != null)
                OnGotBuff(this, buff);
            Parent.onUnitGotBuff(this, buff);
        }
    }

    public class InstancePlayer : InstanceUnit
    {
        public InstancePlayer(string name, int maxHP)
            : base(name, maxHP)
        {
        }

        public void acceptQuest(string quest)
        {
            Parent.onQuestAccepted(this, quest);
        }

        public void completeQuest(string quest)
        {
            Parent.onQuestCompleted(this, quest);
        }

        public void dropQuest(string quest)
        {
            Parent.onQuestDropped(this, quest);
        }

        public void setQuestStatus(string quest, string key, string value)
        {
            Parent.onQuestStatusChanged(this, quest, key, value);
        }
    }
}
