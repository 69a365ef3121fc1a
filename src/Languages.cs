/// <summary>
/// The caption languages, named by the codes the caption table and the saved profile use.
/// </summary>
public enum Languages
{
	KR,
	US,
	JP
}
