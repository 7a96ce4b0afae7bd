namespace Cymevel.Mercenary2.UI
{
    /// <summary>
    /// Icon resource ids of the masks that LJUIImage.SetMaskIcon lays over an item icon.
    /// </summary>
    public enum LJUIMaskRes
    {
        /// <summary>
        /// The triangular frame of battle item slots.
        /// </summary>
        BuffTrangle = 159504,
    }
}
