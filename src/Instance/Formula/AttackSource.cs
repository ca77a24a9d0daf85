namespace CommonAI.Zone.Instance.Formula
{
    /// <summary>
    /// What a hit came from.
    /// </summary>
    public class AttackSource
    {
    }
}
