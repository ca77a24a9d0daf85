/*
 * Exercises the library once per area and prints each outcome: an object message written to a
 * memory stream and read back, a buff map before and after Refresh, three units in an editor scene
 * sorted by distance and stepped with and without body blocking, three named editor events run
 * over eight 100 ms ticks, and an integer variable read through a scene adapter. The static
 * sTimeMS advances before each tick so Print can report when an event fired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonAI.Zone;
using CommonAI.Zone.Helper;
using CommonAI.Zone.Instance;
using CommonAI.Zone.ZoneEditor;
using CommonAI.Zone.ZoneEditor.EventTrigger;
using CommonLang.IO;

/// <summary>
/// Runs each job of the library once and prints what came of it.
/// </summary>
class Program
{
    static void Main()
    {
        var stream = new MemoryStream();
        new UnitGotInventoryItemEvent(7, 1001, 3, 5).WriteExternal(new OutputStream(stream));
        stream.Position = 0;
        var message = new UnitGotInventoryItemEvent();
        message.ReadExternal(new InputStream(stream));
        Console.WriteLine("message: {0} bytes, read back unit {1} item {2} index {3} count {4}",
            stream.Length, message.ObjectID, message.ItemTemplateID, message.Index, message.Count);

        var buffs = new BuffMap();
        buffs.AddObject(new InstanceUnit.BuffState(1, new BuffTemplate()));
        Console.Write("buffs: Count {0} after AddObject, ", buffs.Count);
        buffs.Refresh();
        Console.WriteLine("{0} after Refresh", buffs.Count);

        var scene = new EditorScene(new TemplateManager(), Event("timer", new TimeDelayTrigger { TimeSEC = 0.5f }),
            Event("chained", new EventActionEndTrigger { EventName = "timer" }),
            Event("kill", new SpecifyUnitDeadTrigger { UnitName = "b" }));
        // a at (0, 0) and b at (3, 0) have bodies of radius 1; c keeps radius 0.
        var a = new InstanceUnit("a", 10) { BodyBlockSize = 1 };
        var b = new InstanceUnit("b", 10) { X = 3, BodyBlockSize = 1 };
        var c = new InstanceUnit("c", 10) { X = -2, Y = 1 };
        scene.AddUnit(a);
        scene.AddUnit(b);
        scene.AddUnit(c);
        var units = new List<InstanceUnit>(scene.Units);
        // Distances to (4, 0) are b 1, a 4 and c about 6.08.
        units.Sort(new NearObjectSorter<InstanceUnit>(4, 0));
        Console.WriteLine("nearest to (4, 0): {0}", string.Join(", ", units.ConvertAll(u => u.Name)));

        MoveBlockResult result;
        // The step is 10 * 100 / 1000 = 1, so a moves to (1, 0); the next step to (2, 0) would be
        // 1 from b, under the body sum 2 and nearer b than before, so b stops it.
        while ((result = a.moveBlockTo(10, 0, 10, 100)).obj == null)
        {
        }
        Console.WriteLine("moving: a stopped at ({0}, {1}) by {2}", a.X, a.Y, ((InstanceUnit)result.obj).Name);
        var move = new MoveTurnPos(a, true);
        move.Start(10, 0, result.obj);
        Console.WriteLine("moving: a sidesteps to ({0:F2}, {1:F2})", move.X, move.Y);
        for (int i = 0; i < 100 && (a.X != 10 || a.Y != 0); i++)
        {
            move.move(10, 100, out result);
        }
        Console.WriteLine("moving: a reached ({0}, {1})", a.X, a.Y);
        var walk = new MoveTurnPos(c, false);
        walk.Start(-2, 5, null);
        // Starts at 1 so the call that returns true is counted too.
        int moves = 1;
        while (!walk.move(10, 100, out result))
        {
            moves++;
        }
        Console.WriteLine("moving: c walked straight to ({0}, {1}) in {2} moves", c.X, c.Y, moves);

        // GetEvent finds adapters only after Start has made them, so handlers are attached after
        // it.
        scene.Start();
        scene.GetEvent("timer").OnActionBegin += Print;
        scene.GetEvent("chained").OnActionBegin += Print;
        scene.GetEvent("kill").OnActionEnd += Print;
        for (int i = 0; i < 8; i++)
        {
            // Advanced before Update so Print shows the time of the tick that raised the event.
            sTimeMS += 100;
            scene.Update(100);
        }
        // b's 10 HP go to 0, so takeDamage raises dead for b, with c as attacker.
        b.takeDamage(c, 10, null);

        var gold = new IntegerLocalVar { Key = "gold", Value = 100 };
        Console.WriteLine("no-context value: {0} = {1}", gold.Key, gold.GetValue(new BindEnvironmentVarAdapter(scene)));
    }

    static int sTimeMS;

    static void Print(EventTriggerAdapter e)
    {
        Console.WriteLine("events: {0} ran at {1} ms, TriggingUnit {2}", e.Name, sTimeMS,
            e.TriggingUnit == null ? "none" : e.TriggingUnit.Name);
    }

    static ZoneEvent Event(string name, AbstractTrigger trigger)
    {
        var e = new ZoneEvent { Name = name };
        e.Triggers.Datas.Add(trigger);
        return e;
    }
}
