using System;
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor.EventTrigger;
using CommonLang;

namespace CommonAI.Zone.ZoneEditor
{
    /// <summary>
    /// A zone that runs the editor's events, and the timers they wait on.
    /// </summary>
    public class EditorScene : InstanceZone
    {
        public delegate void InitHandler(InstanceZone zone);

        readonly ZoneEvent[] mEventDatas;
        readonly HashMap<string, EventTriggerAdapter> mEvents = new HashMap<string, EventTriggerAdapter>();
        readonly List<TimeTaskMS> mTimeTasks = new List<TimeTaskMS>();

        public EditorScene(TemplateManager templates, params ZoneEvent[] events)
        {
            Templates = templates;
            mEventDatas = events;
        }

        public TemplateManager Templates { get; private set; }

        public event InitHandler OnInit;

        /// <summary>
        /// Every event's adapter is made before any starts, since a trigger may look another up by
        /// name; then the init event is raised.
        /// </summary>
        public void Start()
        {
            foreach (var e in mEventDatas)
            {
                mEvents.Put(e.Name, new EventTriggerAdapter(this, e));
            }
            foreach (var e in mEvents.Values)
            {
                e.Start();
            }
            if (OnInit != null)
                OnInit(this);
        }

        public EventTriggerAdapter GetEvent(string name)
        {
            EventTriggerAdapter e;
            mEvents.TryGetValue(name, out e);
            return e;
        }

        public TimeTaskMS AddTimeDelayMS(int delayMS, Action<TimeTaskMS> handler)
        {
            return AddTimeTask(0, delayMS, 1, handler);
        }

        public TimeTaskMS AddTimePeriodicMS(int intervalMS, Action<TimeTaskMS> handler)
        {
            return AddTimeTask(intervalMS, intervalMS, 0, handler);
        }

        /// <summary>
        /// Runs first after delayMS, then every intervalMS, repeat times in all (0: forever).
        /// </summary>
        public TimeTaskMS AddTimeTask(int intervalMS, int delayMS, int repeat, Action<TimeTaskMS> handler)
        {
            var task = new TimeTaskMS(intervalMS, delayMS, repeat, handler);
            mTimeTasks.Add(task);
            return task;
        }

        /// <summary>
        /// A timer added while the timers run starts counting on the next Update.
        /// </summary>
        public override void Update(int intervalMS)
        {
            base.Update(intervalMS);
            foreach (var task in mTimeTasks.ToArray())
            {
                task.Update(intervalMS);
            }
            mTimeTasks.RemoveAll(task => task.IsDone);
        }
    }
}
