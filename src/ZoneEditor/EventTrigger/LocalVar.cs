/*
 * Base for named trigger local variables: InitLocalVars stores GetValue's result under Key before
 * each condition test.
 */
using CommonAI.Zone.ZoneEditor;
using CommonLang.Property;

namespace CommonAI.Zone.ZoneEditor.EventTrigger
{
    [Desc("临时变量")]
    public abstract class LocalVar
    {
        [Desc("变量名")]
        public string Key = "LocalVarName";

        public abstract object GetValue(IEditorValueAdapter api);
        public abstract object GetAbstractValue();

    }
}
