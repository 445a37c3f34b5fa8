/// <summary>
/// One level of the level list, from a level element of xml/levels.
/// </summary>
public class LevelInfo
{
}
