// Stand-in for the NGUI widget library: UIButton, a button that can be turned off (a turned-off button takes no clicks).
public class UIButton : UIButtonColor
{
	public bool isEnabled = true;
}
