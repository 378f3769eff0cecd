/// <summary>
/// The player's settings: the level being played, set by whoever loads the level.
/// </summary>
public class Preferences
{
    public static readonly Preferences Instance = new Preferences();
    public int Level;
}
