/// <summary>
/// Two camera contexts, Default and Riding, each stored as a byte.
/// </summary>
public enum ECameraContext : byte
{
    Default,
    Riding
}
