/// <summary>
/// Pairs a name with a completion flag, both public fields.
/// </summary>
public class Acheivement
{
    public string Name;
    public bool Complete;
}
