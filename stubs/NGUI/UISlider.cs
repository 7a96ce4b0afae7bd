// Stand-in for NGUI (the interface kit, as this project extended it): a progress bar that can
// be dragged. The project's extension adds a "pass over" style for bars that fill past the end.
public class UISlider : UIProgressBar
{
	public bool isPassOverSytle;

	public bool isPassOver;
}
