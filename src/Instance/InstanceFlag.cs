/*
 * Defines named zone flags whose Enable setter raises opened or closed only when the value
 * changes. ZoneRegion adds a circle and a set of the units last seen inside it. The zone's Update
 * passes each region a snapshot of its units, and the region compares each unit's distance with
 * the set to raise entered or left.
 */
using System.Collections.Generic;

namespace CommonAI.Zone.Instance
{
    /// <summary>
    /// A named mark the editor places in a zone; opening or closing it raises its events.
    /// </summary>
    public class InstanceFlag
    {
        public delegate void FlagHandler(InstanceFlag flag);

        bool mEnable;

        public string Name { get; set; }
        public InstanceZone Parent { get; internal set; }

        public event FlagHandler OnFlagOpened;
        public event FlagHandler OnFlagClosed;

        /// <summary>
        /// Setting the same value again does nothing.
        /// </summary>
        public bool Enable
        {
            get
            {
                return mEnable;
            }
            set
            {
                // For example, setting true on a flag that is already enabled raises nothing.
                if (mEnable != value)
                {
                    mEnable = value;
                    if (mEnable)
                    {
                        if (OnFlagOpened != null)
                            OnFlagOpened(this);
                    }
                    else if (OnFlagClosed != null)
                    {
                        OnFlagClosed(this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A round area; the zone's Update finds the units that entered or left it since the last one.
    /// </summary>
    public class ZoneRegion : InstanceFlag
    {
        public delegate void SpawnOverHandler(ZoneRegion region);
        public delegate void ObjectHandler(ZoneRegion region, InstanceZoneObject obj);

        /// <summary>
        /// A unit stays in this set until an Update finds it outside the circle.
        /// </summary>
        readonly HashSet<InstanceUnit> mInside = new HashSet<InstanceUnit>();

        public float X { get; set; }
        public float Y { get; set; }
        public float Radius { get; set; }

        public event SpawnOverHandler OnSpawnOver;
        public event ObjectHandler OnEntered;
        public event ObjectHandler OnLeft;

        /// <summary>
        /// Parent is set by InstanceZone.AddFlag, and Spawn adds the units to that zone.
        /// OnSpawnOver is raised once after all of them, even when none are given.
        /// </summary>
        public void Spawn(params InstanceUnit[] units)
        {
            foreach (var u in units)
            {
                Parent.AddUnit(u);
            }
            if (OnSpawnOver != null)
                OnSpawnOver(this);
        }

        internal void Update(InstanceUnit[] units)
        {
            foreach (var u in units)
            {
                // The edge counts as inside: with radius 5, a unit exactly 5 away is in the
                // region.
                if (RTS.MathVector.getDistance(X, Y, u.X, u.Y) <= Radius)
                {
                    // Add returns false for a unit already inside, so entered is raised once for
                    // each entry.
                    if (mInside.Add(u) && OnEntered != null)
                        OnEntered(this, u);
                }
                else if (mInside.Remove(u) && OnLeft != null)
                {
                    OnLeft(this, u);
                }
            }
        }
    }

    public class ZoneWayPoint : InstanceFlag
    {
    }

    public class ZoneDecoration : InstanceFlag
    {
    }
}
