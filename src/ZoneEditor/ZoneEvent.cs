using System.Collections.Generic;
using CommonAI.Zone.ZoneEditor.EventTrigger;

namespace CommonAI.Zone.ZoneEditor
{
    /// <summary>
    /// An event as the editor saves it: what starts it, what it checks and what it does.
    /// </summary>
    public class ZoneEvent
    {
        public string Name;
        public bool Active = true;
        public int DelayTimeMS;
        public DataList<LocalVar> LocalVars = new DataList<LocalVar>();
        public DataList<AbstractTrigger> Triggers = new DataList<AbstractTrigger>();
        public DataList<AbstractCondition> Conditions = new DataList<AbstractCondition>();
        public DataList<AbstractAction> Actions = new DataList<AbstractAction>();
    }

    public class DataList<T>
    {
        public List<T> Datas = new List<T>();
    }
}
