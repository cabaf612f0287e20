/// <summary>A sprite whose name and color are changed at run time by the views.</summary>
public class UIDynamicSprite : UISprite
{
}
