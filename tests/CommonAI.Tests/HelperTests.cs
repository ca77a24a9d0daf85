/*
 * Tests helpers used by zone instances: a message's write and read round trip, BuffMap's staged
 * changes, sorting by nearness, and unit stepping with MoveTurnPos and moveBlockTo. The movement
 * tests check the unit's X and Y after each call.
 */
using System.Collections.Generic;
using System.IO;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonLang.IO;
using Xunit;

namespace CommonAI.Tests
{
    public class HelperTests
    {
        [Fact]
        public void MessageIsReadBackInWriteOrder()
        {
            var stream = new MemoryStream();
            // Only the first eight bytes of the output are pinned. Reading back checks that the
            // four constructor values return to ObjectID, ItemTemplateID, Index and Count in that
            // order.
            new UnitGotInventoryItemEvent(7, 1001, 3, 5).WriteExternal(new OutputStream(stream));
            Assert.Equal(new byte[] { 7, 0, 0, 0, 0xE9, 3, 0, 0 }, stream.ToArray()[0..8]);
            stream.Position = 0;
            var read = new UnitGotInventoryItemEvent();
            read.ReadExternal(new InputStream(stream));
            Assert.Equal(new[] { 7, 1001, 3, 5 }, new[] { read.ObjectID, read.ItemTemplateID, read.Index, read.Count });
        }

        static InstanceUnit.BuffState Buff(int id)
        {
            return new InstanceUnit.BuffState(id, new BuffTemplate());
        }

        [Fact]
        public void BuffMapShowsChangesAfterRefresh()
        {
            var map = new BuffMap();
            var a = Buff(1);
            // An added buff is visible to GetObject at once but is not counted until Refresh.
            // After that, RemoveObject returns true yet the buff stays in Values until the next
            // Refresh, and a second removal returns false.
            map.AddObject(a);
            Assert.Same(a, map.GetObject(1));
            Assert.Equal(0, map.Count);
            map.Refresh();
            Assert.True(map.RemoveObject(a));
            Assert.Equal(new[] { a }, map.Values);
            map.Refresh();
            Assert.Empty(map.Values);
            Assert.False(map.RemoveObject(a));
        }

        [Fact]
        public void BuffMapStagingRules()
        {
            var map = new BuffMap();
            var a = Buff(1);
            var c = Buff(3);
            map.AddObject(a);
            map.Refresh();
            // adding again cancels a pending removal; a replaced or removed pending addition is dropped
            map.RemoveObjectByKey(1);
            map.AddObject(a);
            // This Buff(3) is replaced by c before Refresh, so Values hold c itself.
            map.AddObject(Buff(3));
            map.ReplaceObject(c);
            map.AddObject(Buff(4));
            map.RemoveObjectByKey(4);
            map.Refresh();
            Assert.Equal(new[] { a, c }, map.Values);

            // Clear only queues the committed buffs for removal, and drops pending additions
            map.AddObject(Buff(5));
            map.Clear();
            Assert.Equal(2, map.Count);
            Assert.False(map.ContainsObjectByKey(5));
            map.Refresh();
            Assert.Empty(map.Values);
        }

        [Fact]
        public void NearObjectSorterPutsNearestFirst()
        {
            var zone = new InstanceZone();
            foreach (var p in new[] { (5f, 0f, "c"), (1f, 1f, "a"), (-3f, 0f, "b") })
            {
                zone.AddUnit(new InstanceUnit(p.Item3, 1) { X = p.Item1, Y = p.Item2 });
            }
            var units = new List<InstanceUnit>(zone.Units);
            // Measured from (0, 0), the pairs (5, 0), (1, 1) and (-3, 0) are 5, about 1.41 and 3
            // away, so the order becomes a, b, c although the units were added as c, a, b.
            units.Sort(new NearObjectSorter<InstanceUnit>(0, 0));
            Assert.Equal("abc", string.Concat(units.ConvertAll(u => u.Name)));
        }

        [Fact]
        public void MoveTurnPosWalksOntoItsPoint()
        {
            var unit = new InstanceUnit("a", 1);
            var move = new MoveTurnPos(unit, false);
            // The point (3, 4) is 5 away. The first call leaves Y at 2, which is 0.8 of a 2.5 step
            // along that line, and returns false; the second call ends exactly on the point and
            // returns true.
            move.Start(3, 4, null);
            MoveBlockResult result;
            Assert.False(move.move(25, 100, out result));
            Assert.Equal(2f, unit.Y, 4);
            Assert.True(move.move(25, 100, out result));
            Assert.Equal((3f, 4f), (unit.X, unit.Y));
        }

        [Fact]
        public void MoveTurnPosBypassSidestepsTheUnitItTouches()
        {
            var zone = new InstanceZone();
            var unit = new InstanceUnit("a", 1) { BodyBlockSize = 1 };
            var other = new InstanceUnit("b", 1) { X = 3, BodyBlockSize = 1 };
            zone.AddUnit(unit);
            zone.AddUnit(other);
            unit.X = 1;
            // Moving from X 1 toward X 10, the step is blocked by other at X 3, and moveBlockTo
            // reports it in result.obj.
            MoveBlockResult result = unit.moveBlockTo(10, 0, 10, 100);
            Assert.Same(other, result.obj);

            var move = new MoveTurnPos(unit, true);
            // With bypass on and the blocker given, move.X is 1 and |move.Y| is 1 to 2, off the
            // straight line. The loop below caps the calls at 100 and stops once the unit reaches
            // (10, 0).
            move.Start(10, 0, result.obj);
            Assert.Equal(1f, move.X, 4);
            Assert.InRange(System.Math.Abs(move.Y), 1f, 2f);
            for (int i = 0; i < 100 && (unit.X != 10 || unit.Y != 0); i++)
            {
                move.move(10, 100, out result);
            }
            Assert.Equal((10f, 0f), (unit.X, unit.Y));
        }

        [Fact]
        public void MoveBlockToResults()
        {
            var zone = new InstanceZone();
            var unit = new InstanceUnit("a", 1) { BodyBlockSize = 1 };
            var other = new InstanceUnit("b", 1) { X = 2.5f, BodyBlockSize = 1 };
            zone.AddUnit(unit);
            zone.AddUnit(other);
            // moved
            MoveBlockResult result = unit.moveBlockTo(0, 5, 10, 100);
            // Each call here advances by at most 1, so a target 5 away leaves Y at 1, with result
            // 1 and no blocker.
            Assert.Equal((1, null, 1f), (result.result, result.obj, unit.Y));
            // arrived exactly on a point within the step
            result = unit.moveBlockTo(0.5f, 1, 10, 100);
            Assert.Equal((1, 0.5f, 1f), (result.result, unit.X, unit.Y));
            // blocked: its body would go into the other's
            result = unit.moveBlockTo(5, 1, 10, 100);
            // The result is 0, the blocker is reported, and X stays at 0.5 because a blocked step
            // does not move at all.
            Assert.Equal((0, other, 0.5f), (result.result, result.obj, unit.X));
            // a step away from a body it already touches is not blocked
            unit.X = 1;
            unit.Y = 0;
            result = unit.moveBlockTo(0, 0, 2, 100);
            // With 2 instead of 10, the step is 0.2, so X goes from 1 to 0.8.
            Assert.Equal((1, 0.8f), (result.result, unit.X));
        }
    }
}
