/// <summary>
/// On start, stores this widget's width, divided by the root pixel adjustment, in the static
/// offsetX.
/// </summary>
public class MilitaryPanelSize : UIWidget
{
	public static float offsetX = 0;

	protected override void OnStart ()
	{
		base.OnStart();
		float widthRatio = UIRoot.GetPixelSizeAdjustment(gameObject);
		offsetX = width / widthRatio;
	}
	
	public MilitaryPanelSize()
    {
		
    }
}
