/*
 * Binds editor triggers to flags and regions that are looked up by name. Each Listen fetches the
 * object through api.ZoneAPI and adds one of the adapter's handlers to one of its events, so the
 * adapter decides what runs when the flag opens or closes, or when the region reports entry, exit
 * or the end of spawning. Region triggers go through the same getFlag lookup and cast the result.
 */
using CommonAI.Zone.Instance;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("标志开启")]
    public class FlagOpenedTrigger : AbstractTrigger
    {
        [Desc("标志名")]
        public string FlagName;

        /// <summary>
        /// The lookup runs inside Listen, so the flag must already be findable when Listen is
        /// called. Each call adds another handler, so two calls would run onFlagOpened twice per
        /// opening.
        /// </summary>
        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.getFlag(FlagName).OnFlagOpened += api.onFlagOpened;
        }
    }

    [Desc("标志关闭")]
    public class FlagClosedTrigger : AbstractTrigger
    {
        [Desc("标志名")]
        public string FlagName;

        public override void Listen(EventTriggerAdapter api)
        {
            api.ZoneAPI.getFlag(FlagName).OnFlagClosed += api.onFlagClosed;
        }
    }

    /// <summary>
    /// Listens to the region named RegionName.
    /// </summary>
    public abstract class AbstractRegionTrigger : AbstractTrigger
    {
        [Desc("区域名")]
        public string RegionName;

        /// <summary>
        /// Regions share the flag lookup, so a flag with this name that is not a ZoneRegion makes
        /// the cast throw InvalidCastException.
        /// </summary>
        protected ZoneRegion GetRegion(EventTriggerAdapter api)
        {
            return (ZoneRegion)api.ZoneAPI.getFlag(RegionName);
        }
    }

    [Desc("区域刷怪结束")]
    public class RegionSpawnOverTrigger : AbstractRegionTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetRegion(api).OnSpawnOver += api.onRegionSpawnOver;
        }
    }

    [Desc("进入区域")]
    public class RegionEnteredTrigger : AbstractRegionTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetRegion(api).OnEntered += api.onRegionEntered;
        }
    }

    [Desc("离开区域")]
    public class RegionLeftTrigger : AbstractRegionTrigger
    {
        public override void Listen(EventTriggerAdapter api)
        {
            GetRegion(api).OnLeft += api.onRegionLeft;
        }
    }
}
