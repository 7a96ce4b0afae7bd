namespace Cymevel.Mercenary2.Scene
{
    /// <summary>
    /// Scene of the login flow (the hero house).
    /// </summary>
    public class LJSceneLogin : LJScene
    {
        public LJSceneLogin()
        {
        }
    }
}
