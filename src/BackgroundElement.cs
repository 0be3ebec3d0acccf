/// <summary>
/// A moving background decoration (LevelResources.BackgroundElements), placed by the
/// BackgroundGenerator as its sibling GroundDecorationElement is by the GroundGenerator.
/// </summary>
public class BackgroundElement : GroundDecorationElement
{
}
