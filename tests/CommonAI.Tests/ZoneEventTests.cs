/*
 * Checks that zone-wide and single-unit triggers fire from real unit, item, buff, quest, flag and
 * region changes, and in what order. OnUnit logs the triggering unit's name; other events log a
 * comparison or a field read from the adapter. Most changes log inside the call that made them, so
 * no tick is needed, while some checks tick first. Each test matches the whole log.
 */
using System;
using CommonAI.Zone;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.ZoneEditor.EventTrigger;
using Xunit;

namespace CommonAI.Tests
{
    public class ZoneEventTests : SceneTests
    {
        ZoneEvent OnUnit(string name, AbstractTrigger trigger)
        {
            return On(name, trigger, api => api.TriggingUnit.Name);
        }

        [Fact]
        public void UnitLifeFiresGenericAndSpecificEvents()
        {
            var scene = new EditorScene(new TemplateManager(),
                OnUnit("added", new UnitAddedTrigger()), OnUnit("removed", new UnitRemovedTrigger()),
                OnUnit("activated", new UnitActivatedTrigger()), OnUnit("damaged", new UnitDamagedTrigger()),
                OnUnit("dead", new UnitDeadTrigger()), OnUnit("rebirth", new UnitRebirthTrigger()),
                OnUnit("a.activated", new SpecifyUnitActivatedTrigger { UnitName = "a" }),
                OnUnit("a.attack", new SpecifyUnitAttackTrigger { UnitName = "a" }),
                OnUnit("b.damaged", new SpecifyUnitDamagedTrigger { UnitName = "b" }),
                OnUnit("b.dead", new SpecifyUnitDeadTrigger { UnitName = "b" }),
                OnUnit("b.rebirth", new SpecifyUnitRebirthTrigger { UnitName = "b" }));
            var a = new InstanceUnit("a", 5);
            var b = new InstanceUnit("b", 5);
            scene.AddUnit(a);
            scene.AddUnit(b);
            // a and b are added before Start, so no added event is logged. The single-unit
            // a.activated runs before the zone-wide activated for a.
            scene.Start();
            Tick(scene, 2);
            Assert.Equal(new[] { "a.activated:a", "activated:a", "activated:b" }, mLog);

            mLog.Clear();
            for (int i = 0; i < 3; i++)
            {
                // Each hit logs a's attack, then b's own damaged, then the zone-wide damaged. b
                // dies on the second hit, which adds b.dead and dead; the third hit logs no second
                // death.
                b.takeDamage(a, 3, new AttackSource());
            }
            Assert.Equal(new[] { "a.attack:a", "b.damaged:b", "damaged:b", "a.attack:a", "b.damaged:b", "damaged:b",
                "b.dead:b", "dead:b", "a.attack:a", "b.damaged:b", "damaged:b" }, mLog);

            mLog.Clear();
            b.rebirth();
            // With no attacker, no attack event is logged. After the rebirth this hit is lethal
            // again, and RemoveUnit then logs removed.
            b.takeDamage(null, 5, null);
            scene.RemoveUnit(b);
            Assert.Equal(new[] { "b.rebirth:b", "rebirth:b", "b.damaged:b", "damaged:b", "b.dead:b", "dead:b", "removed:b" }, mLog);
        }

        [Fact]
        public void ItemsFirePickAndInventoryEvents()
        {
            var sword = new ItemTemplate();
            Func<EventTriggerAdapter, object> isSword = api => api.TriggingItemTemplate == sword;
            ZoneEvent[] events =
            {
                On("try", new TryPickItemTrigger(), isSword),
                On("got", new UnitGotInstanceItemTrigger(), isSword),
                On("a.got", new SpecifyUnitGotInstanceItemTrigger { UnitName = "a" }, api => api.TriggingItem.X),
                On("inv", new UnitGotInventoryItemTrigger(), isSword),
                OnUnit("a.inv", new SpecifyUnitGotInventoryItemTrigger { UnitName = "a" }),
                On("lost", new UnitLostInventoryItemTrigger(), isSword),
                OnUnit("a.lost", new SpecifyUnitLostInventoryItemTrigger { UnitName = "a" }),
                On("use", new UnitUseItemTrigger(), isSword),
                OnUnit("a.use", new SpecifyUnitUseItemTrigger { UnitName = "a" }),
            };
            var scene = new EditorScene(new TemplateManager(), events);
            var a = new InstanceUnit("a", 1);
            var item = new InstanceItem { Info = sword, X = 3 };
            scene.AddUnit(a);
            scene.AddItem(item);
            scene.Start();
            // The pickup logs try, then the single-unit got with the item's X of 3, then the
            // zone-wide got, and it takes the item out of scene.Items.
            a.pickItem(item);
            Assert.Empty(scene.Items);
            Assert.Equal(new[] { "try:True", "a.got:3", "got:True" }, mLog);

            mLog.Clear();
            // Removing or using a sword that a does not hold logs nothing. Adding 2 logs inv, the
            // use logs once, and removing 5 logs lost once; the last removal and use log nothing.
            a.removeInventoryItem(sword, 1);
            a.useItem(sword, a);
            a.addInventoryItem(sword, 2);
            a.useItem(sword, a);
            a.removeInventoryItem(sword, 5);
            a.removeInventoryItem(sword, 1);
            a.useItem(sword, a);
            Assert.Equal(new[] { "a.inv:a", "inv:True", "a.use:a", "use:True", "a.lost:a", "lost:True" }, mLog);
        }

        [Fact]
        public void AddBuffFillsTheBuffMapAndFiresGotBuff()
        {
            var haste = new BuffTemplate();
            var scene = new EditorScene(new TemplateManager(), On("buff", new UnitGotBuffTrigger(), api => api.TriggingBuffTemplate == haste),
                On("a.buff", new SpecifyUnitGotBuffTrigger { UnitName = "a" }, api => api.TriggingBuffTemplate == haste));
            var a = new InstanceUnit("a", 1);
            scene.AddUnit(a);
            scene.Start();
            // Both got-buff events fire inside addBuff, but the buff appears in a.Buffs only after
            // one tick.
            a.addBuff(haste);
            Assert.Equal(new[] { "a.buff:True", "buff:True" }, mLog);
            Assert.Equal(0, a.Buffs.Count);
            Tick(scene, 1);
            Assert.Same(haste, Assert.Single(a.Buffs.Values).Data);
        }

        [Fact]
        public void QuestsFireWithTheirQuestID()
        {
            var scene = Start(On("accepted", new QuestAcceptedTrigger(), api => api.TriggingQuestID),
                On("completed", new QuestCompletedTrigger(), api => api.TriggingQuestID),
                On("dropped", new QuestDroppedTrigger(), api => api.TriggingQuestID),
                On("status", new QuestStatusChangedTrigger(), api => api.TriggingQuestID + api.TriggingStatusKey + api.TriggingStatusValue));
            var player = new InstancePlayer("p", 1);
            scene.AddUnit(player);
            // Each call logs at once, in call order; dropping q2, which was never accepted, still
            // logs.
            player.acceptQuest("q1");
            player.setQuestStatus("q1", "k", "v");
            player.completeQuest("q1");
            player.dropQuest("q2");
            Assert.Equal(new[] { "accepted:q1", "status:q1kv", "completed:q1", "dropped:q2" }, mLog);
        }

        [Fact]
        public void FlagsFireWhenTheirEnableChanges()
        {
            var flag = new ZoneWayPoint { Name = "f" };
            var scene = new EditorScene(new TemplateManager(), On("opened", new FlagOpenedTrigger { FlagName = "f" }, api => api.TriggingPoint.Name),
                On("closed", new FlagClosedTrigger { FlagName = "f" }, api => api.TriggingFlag == flag));
            scene.AddFlag(flag);
            scene.Start();
            // Setting the same value again logs nothing, so four sets give one opened and one
            // closed. TriggingPoint and TriggingFlag both refer to this way point.
            flag.Enable = true;
            flag.Enable = true;
            flag.Enable = false;
            flag.Enable = false;
            Assert.Equal(new[] { "opened:f", "closed:True" }, mLog);
        }

        [Fact]
        public void RegionsFireEnteredLeftAndSpawnOver()
        {
            var region = new ZoneRegion { Name = "r", X = 10, Y = 0, Radius = 2 };
            var scene = new EditorScene(new TemplateManager(),
                On("entered", new RegionEnteredTrigger { RegionName = "r" }, api => api.TriggingRegion.Name + api.TriggingUnit.Name),
                On("left", new RegionLeftTrigger { RegionName = "r" }, api => api.TriggingRegion.Name + api.TriggingUnit.Name),
                On("spawned", new RegionSpawnOverTrigger { RegionName = "r" }, api => api.ZoneAPI.Units.Count));
            scene.AddFlag(region);
            scene.Start();
            var a = new InstanceUnit("a", 1);
            // Spawn logs spawned with one unit already counted. After a moves to X 9, within
            // Radius 2 of X 10, the ticks log entered; at 12.5, which is 2.5 away, they log left.
            region.Spawn(a);
            Tick(scene, 1);
            a.X = 9;
            Tick(scene, 2);
            a.X = 12.5f;
            Tick(scene, 2);
            Assert.Equal(new[] { "spawned:1", "entered:ra", "left:ra" }, mLog);
        }
    }
}
