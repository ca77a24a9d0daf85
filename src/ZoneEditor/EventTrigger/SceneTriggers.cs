/*
 * Time triggers hand their numbers to the adapter's timer methods and subscribe to nothing, while
 * the init and event-action triggers add adapter handlers to the zone's init event or to a named
 * event's begin and end events. The scene tests expect a delay trigger to run once after TimeSEC
 * and a periodic one every EveryTimeSEC. A task runs first at DelayTimeSEC, then every
 * EveryTimeSEC, for Repeat runs in all.
 */
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("延时触发")]
    public class TimeDelayTrigger : AbstractTrigger
    {
        [Desc("延时(秒)")]
        public float TimeSEC;

        public override void Listen(EventTriggerAdapter api)
        {
            api.listenTimeDelaySEC(TimeSEC);
        }
    }

    [Desc("周期触发")]
    public class TimePeriodicTrigger : AbstractTrigger
    {
        [Desc("周期(秒)")]
        public float EveryTimeSEC;

        public override void Listen(EventTriggerAdapter api)
        {
            api.listenTimePeriodicSEC(EveryTimeSEC);
        }
    }

    [Desc("定时任务触发")]
    public class TimeTaskTrigger : AbstractTrigger
    {
        [Desc("周期(秒)")]
        public float EveryTimeSEC;
        [Desc("延时(秒)")]
        public float DelayTimeSEC;
        [Desc("次数")]
        public int Repeat;

        /// <summary>
        /// Example from the scene tests: with period 1, delay 0.5 and Repeat 3, the task runs at
        /// 500, 1500 and 2500 ms and never again.
        /// </summary>
        public override void Listen(EventTriggerAdapter api)
        {
            api.listenTimeTaskSEC(EveryTimeSEC, DelayTimeSEC, Repeat);
        }
    }

    [Desc("场景初始化")]
    public class SceneInitTrigger : AbstractTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.OnInit += api.onSceneInit;
        }
    }

    [Desc("事件动作开始")]
    public class EventActionBeginTrigger : AbstractTrigger
    {
        [Desc("事件名")]
        public string EventName;

        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.GetEvent(EventName).OnActionBegin += api.onEventActionBegin;
        }
    }

    [Desc("事件动作结束")]
    public class EventActionEndTrigger : AbstractTrigger
    {
        [Desc("事件名")]
        public string EventName;

        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.GetEvent(EventName).OnActionEnd += api.onEventActionEnd;
        }
    }
}
