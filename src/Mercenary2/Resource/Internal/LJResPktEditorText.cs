using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Editor packet of a platform text (the game configuration): the asset name is the text's
    /// path under the works folder, extension included ("GameConfig.txt").
    /// </summary>
    public class LJResPktEditorText : LJResPktEditor
    {
        public LJResPktEditorText(string path) : base(path) { }

        protected override LJResObject CreateResObject(string asset, ResTypeEnum type)
        {
            TextAsset obj = Resources.Load<TextAsset>(ToResourcesPath(LJResPath.GetResEditorPath(asset)));
            return new LJResObjText(obj != null ? obj.text : string.Empty);
        }
    }
}
