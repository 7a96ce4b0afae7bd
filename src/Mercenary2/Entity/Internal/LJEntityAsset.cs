namespace Cymevel.Mercenary2.Entity.Internal
{
    /// <summary>
    /// Entity that uses the loaded asset as it is (a text, a texture), without cloning it.
    /// </summary>
    public abstract class LJEntityAsset : LJEntity
    {
        protected LJEntityAsset()
        {
        }
    }
}
