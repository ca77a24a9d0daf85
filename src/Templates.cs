/*
 * Empty template types; ItemTemplate keys inventories by reference.
 */
namespace CommonAI.Zone
{
    public class TemplateManager
    {
    }

    public class ItemTemplate
    {
    }

    public class BuffTemplate
    {
    }
}
