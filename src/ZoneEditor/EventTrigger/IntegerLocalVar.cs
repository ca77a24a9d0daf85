/*
 * Holds an integer for an event's local variables and tests a variable against a fixed number.
 * Both value getters return the stored int boxed and ignore any adapter they are given.
 */
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("整数变量")]
    public class IntegerLocalVar : LocalVar
    {
        [Desc("值")]
        public int Value;

        public override object GetValue(IEditorValueAdapter api)
        {
            return Value;
        }

        public override object GetAbstractValue()
        {
            return Value;
        }
    }

    [Desc("整数变量等于")]
    public class IntegerLocalVarEqualsCondition : AbstractCondition
    {
        [Desc("变量名")]
        public string Key;
        [Desc("值")]
        public int Value;

        /// <summary>
        /// The scene tests expect this to be false for an event that declares no variable under
        /// this key, so such an event does not run.
        /// </summary>
        public override bool Test(EventTriggerAdapter api)
        {
            return api.GetLocalVarAs<int>(Key) == Value;
        }
    }
}
