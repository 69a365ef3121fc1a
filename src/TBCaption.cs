/// <summary>
/// Holds one caption key with its KR, US and JP text strings.
/// </summary>
public class TBCaption
{
	public string Idx;
	public string KR;
	public string US;
	public string JP;
}
