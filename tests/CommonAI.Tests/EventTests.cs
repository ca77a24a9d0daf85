/*
 * Drives EditorScene through timing, active-state, local-variable, loop and chaining cases,
 * recording everything in one shared log. SceneTests builds events whose last action is a Probe
 * that writes name:value, advances a clock in 100 ms steps alongside scene.Update, and starts
 * scenes. Each test compares the whole log, which checks both which events ran and their order.
 * The default logged value is the test clock, so it shows when, in scene milliseconds, an event
 * ran.
 */
using System;
using System.Collections.Generic;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.ZoneEditor.EventTrigger;
using Xunit;

namespace CommonAI.Tests
{
    /// <summary>
    /// Writes what it reads off the event into the log when it runs.
    /// </summary>
    class Probe : AbstractAction
    {
        /// <summary>
        /// Shared with the test class, so every probe appends to the one list that the assertions
        /// read.
        /// </summary>
        public List<string> Log;
        public string Name;
        public Func<EventTriggerAdapter, object> Read;

        public override void DoAction(EventTriggerAdapter api)
        {
            Log.Add(Name + ":" + Read(api));
        }
    }

    public abstract class SceneTests
    {
        protected readonly List<string> mLog = new List<string>();
        protected int mTimeMS;

        /// <summary>
        /// Builds an event with one trigger and the probe as its last action. Tests insert other
        /// actions before it, so the probe sees their effects. With no reader, the probe logs
        /// mTimeMS.
        /// </summary>
        protected ZoneEvent On(string name, AbstractTrigger trigger, Func<EventTriggerAdapter, object> read = null)
        {
            var e = new ZoneEvent { Name = name };
            e.Triggers.Datas.Add(trigger);
            e.Actions.Datas.Add(new Probe { Log = mLog, Name = name, Read = read ?? (api => mTimeMS) });
            return e;
        }

        /// <summary>
        /// mTimeMS is advanced before Update, so a probe running inside that update logs the time
        /// the update reached; after five calls it reads 500.
        /// </summary>
        protected void Tick(EditorScene scene, int times)
        {
            for (int i = 0; i < times; i++)
            {
                mTimeMS += 100;
                scene.Update(100);
            }
        }

        protected EditorScene Start(params ZoneEvent[] events)
        {
            var scene = new EditorScene(new TemplateManager(), events);
            scene.Start();
            return scene;
        }
    }

    public class EventTests : SceneTests
    {
        [Fact]
        public void TimeDelayTriggerRunsOnTheUpdateThatPassesItsTime()
        {
            // The event's DelayTimeMS of 500 is added on top of the 1.5 s trigger, so it runs at
            // 2000 while the plain delay runs at 1500. Fourteen ticks reach only 1400, before
            // either one.
            var later = On("later", new TimeDelayTrigger { TimeSEC = 1.5f });
            later.DelayTimeMS = 500;
            var scene = Start(On("delay", new TimeDelayTrigger { TimeSEC = 1.5f }), later);
            Tick(scene, 14);
            Assert.Empty(mLog);
            Tick(scene, 10);
            Assert.Equal(new[] { "delay:1500", "later:2000" }, mLog);
        }

        [Fact]
        public void PeriodicAndTaskTriggersRepeat()
        {
            // The 0.7 s trigger fires at 700, 1400 and so on up to 3500 within 40 ticks (4000 ms);
            // its 4200 run falls outside the window. The task fires at 500, 1500 and 2500, then
            // stops after its three runs.
            var scene = Start(On("periodic", new TimePeriodicTrigger { EveryTimeSEC = 0.7f }),
                On("task", new TimeTaskTrigger { EveryTimeSEC = 1, DelayTimeSEC = 0.5f, Repeat = 3 }));
            Tick(scene, 40);
            Assert.Equal(new[] { "task:500", "periodic:700", "periodic:1400", "task:1500", "periodic:2100",
                "task:2500", "periodic:2800", "periodic:3500" }, mLog);
        }

        [Fact]
        public void InactiveEventsPauseTheirTimersAndDoNotRun()
        {
            var idle = On("idle", new TimePeriodicTrigger { EveryTimeSEC = 0.2f });
            idle.Active = false;
            var init = On("init", new SceneInitTrigger());
            init.Active = false;
            // periodic fires at 200 and has 100 ms counted at 300 when it is paused. One tick
            // after resuming completes its 200 ms, so it logs 1400. idle was paused from the
            // start, needs two ticks and logs 1500. init was inactive at Start, so it never logs.
            var scene = Start(On("periodic", new TimePeriodicTrigger { EveryTimeSEC = 0.2f }), idle, init);
            Tick(scene, 3);
            scene.GetEvent("periodic").IsActive = false;
            Tick(scene, 10);
            Assert.Equal(new[] { "periodic:200" }, mLog);

            scene.GetEvent("periodic").IsActive = true;
            scene.GetEvent("idle").IsActive = true;
            Tick(scene, 1);
            Assert.Equal(new[] { "periodic:200", "periodic:1400" }, mLog);
            Tick(scene, 1);
            Assert.Equal(new[] { "periodic:200", "periodic:1400", "idle:1500" }, mLog);
        }

        [Fact]
        public void LocalVarsConditionsAndNullEntries()
        {
            var e = On("e", new TimePeriodicTrigger { EveryTimeSEC = 0.1f }, api => api.GetLocalVarAs<int>("n"));
            e.LocalVars.Datas.AddRange(new LocalVar[] { null, new IntegerLocalVar { Key = "n", Value = 1 } });
            e.Triggers.Datas.Insert(0, null);
            e.Conditions.Datas.AddRange(new AbstractCondition[] { null, new IntegerLocalVarEqualsCondition { Key = "n", Value = 1 } });
            // Actions run in order: the null is skipped, n becomes 2, the null-key set leaves n
            // alone, and the probe reads 2. The second run passes n == 1 again, so n starts at 1
            // for each run. failing declares no n and never runs.
            e.Actions.Datas.InsertRange(0, new AbstractAction[] { null, new SetLocalVarAction { Key = "n", Value = 2 },
                new SetLocalVarAction { Key = null, Value = 3 } });
            var failing = On("failing", new TimePeriodicTrigger { EveryTimeSEC = 0.1f });
            failing.Conditions.Datas.Add(new IntegerLocalVarEqualsCondition { Key = "n", Value = 1 });
            var scene = Start(e, failing);
            Tick(scene, 2);
            Assert.Equal(new[] { "e:2", "e:2" }, mLog);
        }

        [Fact]
        public void LoopActionsSetTheIteratorForTheirActions()
        {
            var loop = new ForLoopAction { Count = 3 };
            var units = new ForEachUnitAction();
            var items = new ForEachItemAction();
            loop.Actions.Add(new Probe { Log = mLog, Name = "i", Read = api => api.IteratingInt32 });
            units.Actions.AddRange(new AbstractAction[] { null, new Probe { Log = mLog, Name = "unit", Read = api => api.IteratingUnit.Name } });
            items.Actions.Add(new Probe { Log = mLog, Name = "item", Read = api => api.IteratingItem.X });
            var e = new ZoneEvent { Name = "e" };
            // Init fires inside Start, so the log is complete without a tick. The inner null
            // action is skipped, and units come out in the order they were added.
            e.Triggers.Datas.Add(new SceneInitTrigger());
            e.Actions.Datas.AddRange(new AbstractAction[] { loop, units, items });
            var scene = new EditorScene(new TemplateManager(), e);
            scene.AddUnit(new InstanceUnit("a", 1));
            scene.AddUnit(new InstanceUnit("b", 1));
            scene.AddItem(new InstanceItem { X = 4 });
            scene.Start();
            Assert.Equal(new[] { "i:0", "i:1", "i:2", "unit:a", "unit:b", "item:4" }, mLog);
        }

        [Fact]
        public void ChainedEventsRunWhenTheNamedEventBeginsAndEnds()
        {
            // begin is listed before a but logs when a begins, and all three events see u, the
            // unit whose addition started a. init logs 0 because it fires during Start.
            var scene = Start(On("begin", new EventActionBeginTrigger { EventName = "a" }, api => api.TriggingUnit.Name),
                On("a", new UnitAddedTrigger(), api => api.TriggingUnit.Name),
                On("end", new EventActionEndTrigger { EventName = "a" }, api => api.TriggingUnit.Name),
                On("init", new SceneInitTrigger()));
            Tick(scene, 2);
            scene.AddUnit(new InstanceUnit("u", 1));
            Assert.Equal(new[] { "init:0", "begin:u", "a:u", "end:u" }, mLog);
        }

        [Fact]
        public void EnvironmentAdapterWorksOutALocalVarWithoutAnEvent()
        {
            var scene = new EditorScene(new TemplateManager());
            var env = new BindEnvironmentVarAdapter(scene);
            Assert.Same(scene.Templates, env.Templates);
            // GetValue ignores its adapter, so an adapter built from a scene with no events is
            // enough.
            Assert.Equal(9, new IntegerLocalVar { Value = 9 }.GetValue(env));
        }
    }
}
