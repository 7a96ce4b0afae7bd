namespace Cymevel.Mercenary2.Scene
{
    /// <summary>
    /// Scene of the city (day or night).
    /// </summary>
    public class LJSceneCity : LJScene
    {
        public LJSceneCity()
        {
        }
    }
}
