/*
 * Runs one editor-defined zone event made of triggers, conditions, local variables and actions.
 * Start lets each trigger subscribe this adapter. When a handler fires, it records the event
 * context (unit, flag, item, buff, quest). Test then rebuilds the local variables and checks the
 * conditions, and DoAction runs the actions at once or after the event's delay. Conditions,
 * actions and local variables read that context through this adapter. Timer tasks made while
 * listening are kept so the active flag can pause and resume them, and begin/end notifications let
 * other adapters chain on this one.
 */
using System.Collections.Generic;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Zone.Instance.Formula;
using CommonLang;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    public class EventTriggerAdapter : IEditorValueAdapter
    {
        public delegate void OnActionBeginHandler(EventTriggerAdapter trigger);
        public delegate void OnActionEndHandler(EventTriggerAdapter trigger);

        /// <summary>
        /// Context fields are overwritten only by handlers that carry them and are never cleared,
        /// so a field can hold a value from an earlier event. For example, after onRegionEntered, a
        /// later onGenericUnitAdded keeps the old TriggingFlag.
        /// </summary>
        public InstanceUnit TriggingUnit { get; private set; }					// 事件的触发者
        public InstanceFlag TriggingFlag { get; private set; }					// 事件的触发flag
        public InstanceItem TriggingItem { get; private set; }					// 事件的触发道具
        public ItemTemplate TriggingItemTemplate { get; private set; }			// 事件的触发道具模板
        public BuffTemplate TriggingBuffTemplate { get; private set; }			// 事件的触发Buff模板
        public ZoneRegion TriggingRegion { get { return TriggingFlag as ZoneRegion; } }					// 事件的触发区域
        public ZoneWayPoint TriggingPoint { get { return TriggingFlag as ZoneWayPoint; } }				// 事件的触发点
        public ZoneDecoration TriggingDecoration { get { return TriggingFlag as ZoneDecoration; } }	// 事件的触发地物
        public string TriggingQuestID { get; private set; }												// 事件的相关任务
        public string TriggingStatusValue { get; private set; }											// 事件的相关状态
        public string TriggingStatusKey { get; private set; }											// 事件的相关状态Key

        /// <summary>
        /// Changed only through the internal SetIterator methods and BeginInvoke.
        /// </summary>
        public InstanceUnit IteratingUnit { get; private set; }			// 当前处理对象
        public InstanceItem IteratingItem { get; private set; }			// 当前处理对象
        public int IteratingInt32 { get; private set; }					// 当前处理对象

        readonly ZoneEvent mData;
        private OnActionBeginHandler mOnActionBegin;
        private OnActionEndHandler mOnActionEnd;
        private HashMap<string, object> mLocalVarMap = new HashMap<string, object>();
        /// <summary>
        /// Holds the timer tasks created by the listen methods so IsActive can pause and resume
        /// them. The one-shot delay scheduled by DoAction is not stored here.
        /// </summary>
        private List<TimeTaskMS> mTimes = new List<TimeTaskMS>();
        private bool mActive = true;

        public EditorScene ZoneAPI { get; private set; }
        public TemplateManager Templates { get { return ZoneAPI.Templates; } }
        public string Name { get { return mData.Name; } }
        /// <summary>
        /// Setting a different value pauses or resumes every stored timer, and setting the same
        /// value does nothing. Test also returns false while inactive, so non-timer events are
        /// ignored too.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return mActive;
            }
            set
            {
                if (mActive != value)
                {
                    mActive = value;
                    if (mActive)
                    {
                        foreach (var e in mTimes)
                            e.Resume();
                    }
                    else
                    {
                        foreach (var e in mTimes)
                            e.Pause();
                    }
                }
            }
        }

        /// <summary>
        /// The active flag is copied directly rather than through IsActive, since no timers exist
        /// yet to pause.
        /// </summary>
        public EventTriggerAdapter(EditorScene scene, ZoneEvent evt) 
        {
            ZoneAPI = scene;
            mData = evt;
            mActive = evt.Active;
        }

        /// <summary>
        /// Triggers must listen before the pause loop, because the timers they create are only in
        /// mTimes afterwards. An inactive event thus starts with its timers paused.
        /// </summary>
        public void Start()
        {
            Listen();
            if (!mActive)
            {
                foreach (var e in mTimes)
                    e.Pause();
            }
        }

        /// <summary>
        /// Copies the other adapter's unit, iterating unit, flag, item, item template and buff
        /// template. Quest ID, status and the iterating item and number keep their own values.
        /// </summary>
        internal void BeginInvoke(EventTriggerAdapter trigger)
        {
            TriggingUnit = trigger.TriggingUnit;
            IteratingUnit = trigger.IteratingUnit;
            TriggingFlag = trigger.TriggingFlag;
            TriggingItem = trigger.TriggingItem;
            TriggingItemTemplate = trigger.TriggingItemTemplate;
            TriggingBuffTemplate = trigger.TriggingBuffTemplate;
        }

        internal void SetIteratorUnit(InstanceUnit u)
        {
            IteratingUnit = u;
        }

        internal void SetIteratorItem(InstanceItem item)
        {
            IteratingItem = item;
        }

        internal void SetIteratorInt32(int i)
        {
            IteratingInt32 = i;
        }

        /// <summary>
        /// Rebuilt on every test, so values written by SetLocalVar during an earlier run do not
        /// carry over. Each definition's GetValue runs after the handler has set the context, so it
        /// can read the triggering unit or flag. Null definitions are skipped.
        /// </summary>
        void InitLocalVars()
        {
            mLocalVarMap.Clear();
            foreach (var e in mData.LocalVars.Datas)
            {
                if (e != null)
                {
                    object v = e.GetValue(this);
                    mLocalVarMap.Put(e.Key, v);
                }
            }
        }

        /// <summary>
        /// Null or empty keys are ignored.
        /// </summary>
        internal void SetLocalVar(string key, object value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                mLocalVarMap.Put(key, value);
            }
        }

        /// <summary>
        /// A null or empty key, or any exception from the lookup or the cast, gives default(T). For
        /// example, a stored int 5 read as float fails unboxing and returns 0.
        /// </summary>
        public T GetLocalVarAs<T>(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                try
                {
                    return (T)mLocalVarMap[key];
                }
                catch (System.Exception)
                {
                }
            }
            return default(T);
        }

        /// <summary>
        /// Seconds convert to whole milliseconds by truncation: 1.5 gives 1500 and 0.0004 gives 0.
        /// </summary>
        internal void listenTimeDelaySEC(float TimeSEC)
        {
            var task = ZoneAPI.AddTimeDelayMS((int)(TimeSEC * 1000), onTimeElapsed);
            mTimes.Add(task);
        }

        internal void listenTimePeriodicSEC(float EveryTimeSEC)
        {
            var task = ZoneAPI.AddTimePeriodicMS((int)(EveryTimeSEC * 1000), onTimePeriodic);
            mTimes.Add(task);
        }

        /// <summary>
        /// Interval, initial delay and repeat count go to the scene's time task, and both times are
        /// truncated to milliseconds as in listenTimeDelaySEC.
        /// </summary>
        internal void listenTimeTaskSEC(float EveryTimeSEC, float DelayTimeSEC, int repeat)
        {
            var task = ZoneAPI.AddTimeTask((int)(EveryTimeSEC * 1000), (int)(DelayTimeSEC * 1000), repeat, onTimeTask);
            mTimes.Add(task);
        }

        /// <summary>
        /// Null trigger entries are skipped.
        /// </summary>
        private void Listen()
        {
            foreach (var e in mData.Triggers.Datas)
            {
                if (e != null)
                {
                    e.Listen(this);
                }
            }
        }

        /// <summary>
        /// Conditions run in list order and stop at the first false one. Null entries count as
        /// passed, and an empty list passes.
        /// </summary>
        private bool Test()
        {
            if (IsActive)
            {
                InitLocalVars();
                foreach (var e in mData.Conditions.Datas)
                {
                    if (e != null && !e.Test(this))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A nonzero delay schedules Run without testing again, and IsActive does not pause that
        /// task. If another event arrives first, the context fields may have changed by the time it
        /// runs.
        /// </summary>
        private void DoAction()
        {
            if (mData.DelayTimeMS == 0)
            {
                Run();
            }
            else
            {
                ZoneAPI.AddTimeDelayMS(mData.DelayTimeMS, delegate(TimeTaskMS task) {
                    Run();
                });
            }
        }

        /// <summary>
        /// OnActionBegin fires before the first action and OnActionEnd after the last, so end
        /// listeners see the state the actions left.
        /// </summary>
        private void Run()
        {
            if (mOnActionBegin != null)
                mOnActionBegin(this);
            foreach (var e in mData.Actions.Datas)
            {
                if (e != null)
                {
                    e.DoAction(this);
                }
            }
            if (mOnActionEnd != null)
                mOnActionEnd(this);
        }

        /// <summary>
        /// Handlers receive this adapter, whose context onEventActionBegin and onEventActionEnd
        /// copy into the listening adapter.
        /// </summary>
        public event EventTriggerAdapter.OnActionBeginHandler OnActionBegin
        {
            add { mOnActionBegin += value; }
            remove { mOnActionBegin -= value; }
        }

        public event EventTriggerAdapter.OnActionEndHandler OnActionEnd
        {
            add { mOnActionEnd += value; }
            remove { mOnActionEnd -= value; }
        }

        #region Zone Event

        /// <summary>
        /// Each handler below follows the same pattern: store the arguments that belong in the
        /// context, then test and run. Arguments that are not stored, such as attacker, damage or
        /// item count, are not visible to conditions or actions.
        /// </summary>
        internal void onSceneInit(InstanceZone zone)
        {
            if (Test())
                DoAction();
        }

        private void onTimeElapsed(TimeTaskMS task)
        {
            if (Test())
                DoAction();
        }

        private void onTimePeriodic(TimeTaskMS task)
        {
            if (Test())
                DoAction();
        }

        private void onTimeTask(TimeTaskMS task)
        {
            if (Test())
                DoAction();
        }

        internal void onFlagOpened(InstanceFlag flag)
        {
            TriggingFlag = flag;
            if (Test())
                DoAction();
        }

        internal void onFlagClosed(InstanceFlag flag)
        {
            TriggingFlag = flag;
            if (Test())
                DoAction();
        }

        internal void onRegionSpawnOver(ZoneRegion region)
        {
            TriggingFlag = region;
            if (Test())
                DoAction();
        }

        /// <summary>
        /// A non-unit object sets TriggingUnit to null.
        /// </summary>
        internal void onRegionEntered(ZoneRegion region, InstanceZoneObject obj)
        {
            TriggingFlag = region;
            TriggingUnit = obj as InstanceUnit;
            if (Test())
                DoAction();
        }

        internal void onRegionLeft(ZoneRegion region, InstanceZoneObject obj)
        {
            TriggingFlag = region;
            TriggingUnit = obj as InstanceUnit;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitAdded(InstanceZone zone, InstanceUnit unit)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitRemoved(InstanceZone zone, InstanceUnit unit)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitActivated(InstanceZone zone, InstanceUnit unit)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitDamaged(InstanceZone zone, InstanceUnit unit, InstanceUnit attacker, int reduceHP, AttackSource attack)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitDead(InstanceZone zone, InstanceUnit unit, InstanceUnit attacker)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitRebirth(InstanceZone zone, InstanceUnit unit)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        /// <summary>
        /// item must be non-null, because its template is read before testing.
        /// </summary>
        internal void onGenericUnitGotInstanceItem(InstanceZone zone, InstanceUnit unit, InstanceItem item)
        {
            TriggingUnit = unit;
            TriggingItem = item;
            TriggingItemTemplate = item.Info;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitGotInventoryItem(InstanceZone zone, InstanceUnit unit, ItemTemplate item, int count)
        {
            TriggingUnit = unit;
            TriggingItemTemplate = item;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitLostInventoryItem(InstanceZone zone, InstanceUnit unit, ItemTemplate item, int count)
        {
            TriggingUnit = unit;
            TriggingItemTemplate = item;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitUseItem(InstanceZone zone, InstanceUnit unit, ItemTemplate item, InstanceUnit creater)
        {
            TriggingUnit = unit;
            TriggingItemTemplate = item;
            if (Test())
                DoAction();
        }

        /// <summary>
        /// TriggingBuffTemplate takes the buff's Data.
        /// </summary>
        internal void onGenericUnitGotBuff(InstanceZone zone, InstanceUnit unit, InstanceUnit.BuffState buff)
        {
            TriggingUnit = unit;
            TriggingBuffTemplate = buff.Data;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitQuestAccepted(InstancePlayer unit, string quest)
        {
            TriggingUnit = unit;
            TriggingQuestID = quest;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitQuestCompleted(InstancePlayer unit, string quest)
        {
            TriggingUnit = unit;
            TriggingQuestID = quest;
            if (Test())
                DoAction();
        }

        internal void onGenericUnitQuestDropped(InstancePlayer unit, string quest)
        {
            TriggingUnit = unit;
            TriggingQuestID = quest;
            if (Test())
                DoAction();
        }

        /// <summary>
        /// Only this handler records the status key and value; other quest events leave them as
        /// they were.
        /// </summary>
        internal void onGenericUnitQuestStatusChanged(InstancePlayer unit, string quest, string key, string value)
        {
            TriggingUnit = unit;
            TriggingQuestID = quest;
            TriggingStatusKey = key;
            TriggingStatusValue = value;
            if (Test())
                DoAction();
        }

        #endregion

        #region Unit Event

        internal void onSpecifyUnitActivated(InstanceUnit unit)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitAttack(InstanceUnit unit, InstanceUnit target, int hp, AttackSource source)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitDamaged(InstanceUnit unit, InstanceUnit attacker, int hp, AttackSource source)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitDead(InstanceUnit unit, InstanceUnit attacker)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitRebirth(InstanceUnit unit)
        {
            TriggingUnit = unit;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitGotInstanceItem(InstanceUnit unit, InstanceItem item)
        {
            TriggingUnit = unit;
            TriggingItem = item;
            TriggingItemTemplate = item.Info;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitGotInventoryItem(InstanceUnit unit, ItemTemplate item)
        {
            TriggingUnit = unit;
            TriggingItemTemplate = item;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitLostInventoryItem(InstanceUnit unit, ItemTemplate item)
        {
            TriggingUnit = unit;
            TriggingItemTemplate = item;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitUseItem(InstanceUnit unit, ItemTemplate item, InstanceUnit creater)
        {
            TriggingUnit = unit;
            TriggingItemTemplate = item;
            if (Test())
                DoAction();
        }

        internal void onSpecifyUnitGotBuff(InstanceUnit unit, InstanceUnit.BuffState buff)
        {
            TriggingUnit = unit;
            TriggingBuffTemplate = buff.Data;
            if (Test())
                DoAction();
        }
        #endregion

        /// <summary>
        /// item must be non-null here as well, because its Info is read before testing.
        /// </summary>
        internal void onTryPickItem(InstanceZone zone, InstanceUnit unit, InstanceItem item)
        {
            TriggingUnit = unit;
            TriggingItem = item;
            TriggingItemTemplate = item.Info;
            if (Test())
                DoAction();
        }

        #region EventTrigger Event

        /// <summary>
        /// Takes the other adapter's context before testing, so this event's conditions and actions
        /// see the unit and flag that caused that one.
        /// </summary>
        internal void onEventActionBegin(EventTriggerAdapter adapter)
        {
            BeginInvoke(adapter);
            if (Test())
                DoAction();
        }

        /// <summary>
        /// Called after the other adapter's actions finish, so the copied iterating unit is
        /// whatever those actions left.
        /// </summary>
        internal void onEventActionEnd(EventTriggerAdapter adapter)
        {
            BeginInvoke(adapter);
            if (Test())
                DoAction();
        }
        #endregion
    }
}
