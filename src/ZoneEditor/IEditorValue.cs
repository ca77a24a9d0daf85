/*
 * Editor value that resolves to an object through an adapter's trigger context.
 */
namespace CommonAI.Zone.ZoneEditor
{
    public interface IEditorValue
    {
        object GetValueAs(IEditorValueAdapter api);
    }
}
