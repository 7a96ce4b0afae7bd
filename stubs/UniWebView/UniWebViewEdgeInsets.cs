// Stand-in for UniWebView's UniWebViewEdgeInsets (the web view plug-in is not rebuilt here): the
// margins of the web view inside the screen, in points.
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}
