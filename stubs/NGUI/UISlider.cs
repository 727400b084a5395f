// Stand-in for NGUI: UISlider (a progress bar the player can set: the value, its steps and its foreground are
// UIProgressBar's).
public class UISlider : UIProgressBar
{
}
