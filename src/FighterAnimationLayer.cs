/// <summary>
/// Animation layers of a fighter, passed as the layer of PlayAnimation: a clip on a higher
/// layer stands above the ones below it.
/// </summary>
public static class FighterAnimationLayer
{
    public const int Normal = 0;
    public const int Stand = 1;
    public const int Run = 2;
    public const int Suffer = 3;
    public const int Skill = 4;
    public const int Victory = 5;
    public const int LoopVictory = 6;
    public const int Dead = 7;
    public const int Forbid = 8;
    public const int System = 9;
}
