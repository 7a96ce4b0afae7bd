namespace Cymevel.Mercenary2.Character.Mercenary.Fighter
{
    /// <summary>
    /// One stacked change of a fighter's material property: who set it (id, 0 for the original
    /// value) and the value (a float, a Color or a shader name).
    /// </summary>
    public class FighterMaterialInfo
    {
        public int id;
        public object obj;

        public FighterMaterialInfo(int id, object obj)
        {
            this.id = id;
            this.obj = obj;
        }
    }
}
