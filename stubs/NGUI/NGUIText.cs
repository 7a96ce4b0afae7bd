// Stand-in for NGUI (the interface kit): the text helper, here only its alignment values.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified
	}
}
