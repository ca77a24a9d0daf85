/*
 * Steers a unit toward a target point and can detour around objects it bumps into. Start fixes the
 * target and, in bypass mode, first picks a sideways waypoint beside the touched object. Each move
 * call then steps the owner toward the current waypoint (X, Y), and on contact with another object
 * it picks a new waypoint beside that object. Once the owner stands on a waypoint, the waypoint
 * switches back to the real target. Without bypass the owner heads straight for the target through
 * moveImpactTo.
 */
using System;
using CommonAI.Zone.Instance;

namespace CommonAI.Zone.Helper
{
    public class MoveTurnPos
    {
        #region Property
        public InstanceUnit Owner { get; private set; }
        public InstanceZoneObject Touched { get; private set; }
        public bool IsEnd { get; private set; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public bool FaceTo { get; private set; }
        #endregion

        RTS.Vector2 TargetPos;
        /// <summary>
        /// Fixed per instance in the range 0 to 9. Its parity picks the detour side used by
        /// TurnRandomBypass, so repeated random detours keep turning the same way.
        /// </summary>
        readonly int random;
        bool bypass;
        /// <summary>
        /// Counts move calls whose result named a blocking object since the last Start. Only the
        /// first such contact takes the side nearer the target.
        /// </summary>
        int touchUnitCount;

        public MoveTurnPos(InstanceUnit owner, bool bypass)
        {
            Owner = owner;
            IsEnd = true;
            random = Owner.RandomN.Next(0, 10);
            this.bypass = bypass;
            touchUnitCount = 0;
        }

        /// <summary>
        /// In bypass mode touched must be non-null, because TurnRandomBypass reads its position and
        /// block size.
        /// </summary>
        public void Start(float targetX, float targetY, InstanceZoneObject touched)
        {
            Touched = touched;
            IsEnd = false;
            TargetPos = new RTS.Vector2(targetX, targetY);
            touchUnitCount = 0;
            if (bypass)
            {
                TurnRandomBypass();
            }
            else
            {
                X = targetX;
                Y = targetY;
            }
        }

        public void Stop()
        {
            IsEnd = true;
        }

        public bool move(float speedSEC, int intervalMS, out MoveBlockResult result)
        {
            if (FaceTo)
                Owner.faceTo(X, Y);
            if (bypass)
            {
                result = Owner.moveBlockTo(X, Y, speedSEC, intervalMS);
                if(result.obj != null)
                {
                    ++touchUnitCount;
                }
                // Any bit of mask 48 in the result ends the step with true, before the waypoint
                // and contact checks.
                if ((result.result & 48) != 0)
                {
                    return true;
                }
                // Bit 1 with the owner exactly on the waypoint means the detour is done. The
                // waypoint then becomes the stored target and the call returns true.
                if ((result.result & 1) != 0)
                {
                    if (X == Owner.X && Y == Owner.Y)
                    {
                        X = TargetPos.X;
                        Y = TargetPos.Y;
                        return true;
                    }
                }
                else if (result.obj != null)
                {
                    Touched = result.obj;
                    if (touchUnitCount == 1)
                    {
                        TurnNearBypass();
                    }
                    else
                    {
                        TurnRandomBypass();
                    }
                }
                return false;
            }
            // Non-bypass moves report no block result and return moveImpactTo's answer.
            result = default(MoveBlockResult);
            return Owner.moveImpactTo(X, Y, speedSEC, intervalMS);
        }

        /// <summary>
        /// Offsets the owner one body distance to each side, at right angles to the direction of
        /// obj, and keeps the side nearer the target.
        /// </summary>
        private RTS.Vector2 GetNearTurnPos(InstanceZoneObject obj)
        {
            float bodyDistance = Math.Max(Touched.BodyBlockSize, Owner.BodyBlockSize);
            float touchDegree = RTS.MathVector.getDegree(obj.X - Owner.X, obj.Y - Owner.Y);
            var p1 = new RTS.Vector2(Owner.X, Owner.Y);
            var p2 = new RTS.Vector2(Owner.X, Owner.Y);
            RTS.MathVector.movePolar(p1, touchDegree + (float)Math.PI / 2, bodyDistance);
            RTS.MathVector.movePolar(p2, touchDegree - (float)Math.PI / 2, bodyDistance);
            float d1 = RTS.MathVector.getDistance(p1, TargetPos);
            float d2 = RTS.MathVector.getDistance(p2, TargetPos);
            if (d1 < d2)
            {
                return p1;
            }
            else
            {
                return p2;
            }
        }

        private void TurnRandomBypass()
        {
            FaceTo = true;
            float bodyDistance = Math.Max(Touched.BodyBlockSize, Owner.BodyBlockSize);
            // The detour length lies between one and two body distances. For example, sizes 1 and
            // 0.5 give bodyDistance 1, and NextDouble 0.4 then gives 1.4.
            float newDistance = bodyDistance + (float)(Owner.RandomN.NextDouble() * bodyDistance);
            float touchDegree = RTS.MathVector.getDegree(Touched.X - Owner.X, Touched.Y - Owner.Y);
            float newDegree;
            // An even random adds a quarter turn (π/2) to the contact angle and an odd one
            // subtracts it, so the waypoint lies to one side of the touched object.
            if (random % 2 == 0)
                newDegree = touchDegree + (float)Math.PI / 2;
            else
                newDegree = touchDegree - (float)Math.PI / 2;
            var p = new RTS.Vector2(Owner.X, Owner.Y);
            RTS.MathVector.movePolar(p, newDegree, newDistance);
            X = p.x;
            Y = p.y;
        }

        private void TurnNearBypass()
        {
            FaceTo = true;
            // Tries both sides at the same random distance and keeps the one closer to the target,
            // so the first detour bends toward the target's side.
            float bodyDistance = Math.Max(Touched.BodyBlockSize, Owner.BodyBlockSize);
            float newDistance = bodyDistance + (float)(Owner.RandomN.NextDouble() * bodyDistance);
            float touchDegree = RTS.MathVector.getDegree(Touched.X - Owner.X, Touched.Y - Owner.Y);
            var p1 = new RTS.Vector2(Owner.X, Owner.Y);
            var p2 = new RTS.Vector2(Owner.X, Owner.Y);
            RTS.MathVector.movePolar(p1, touchDegree + (float)Math.PI / 2, newDistance);
            RTS.MathVector.movePolar(p2, touchDegree - (float)Math.PI / 2, newDistance);
            float d1 = RTS.MathVector.getDistance(p1, TargetPos);
            float d2 = RTS.MathVector.getDistance(p2, TargetPos);
            if (d1 < d2)
            {
                X = p1.x;
                Y = p1.y;
            }
            else
            {
                X = p2.x;
                Y = p2.y;
            }
        }
    }
}
