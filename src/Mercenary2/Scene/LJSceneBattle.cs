namespace Cymevel.Mercenary2.Scene
{
    /// <summary>
    /// Scene of a fight.
    /// </summary>
    public class LJSceneBattle : LJScene
    {
        public LJSceneBattle()
        {
        }
    }
}
