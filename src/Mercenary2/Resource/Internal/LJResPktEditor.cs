using System.Collections;
using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Packet of the editor: each resource is read by its name from the project's works folder
    /// (Assets/Works/&lt;type&gt;/&lt;name&gt;), which is the game's resource folder here, through
    /// Resources.Load; there is nothing to prepare.
    /// </summary>
    public class LJResPktEditor : LJResPacket
    {
        private const string WorksFolder = "Assets/Works/";

        public LJResPktEditor(string path) : base(path) { }

        /// <summary>
        /// The Resources path of a works folder path: "Assets/Works/Config/CHero.txt" gives
        /// "Config/CHero".
        /// </summary>
        protected static string ToResourcesPath(string editorPath)
        {
            string path = editorPath;
            if (path.StartsWith(WorksFolder))
                path = path.Substring(WorksFolder.Length);
            int dot = path.LastIndexOf('.');
            if (dot > path.LastIndexOf('/'))
                path = path.Substring(0, dot);
            return path;
        }

        /// <summary>
        /// The file extension a resource of this type has in the project folder.
        /// </summary>
        public static string GetResFileExtension(ResTypeEnum type)
        {
            switch (type)
            {
                case ResTypeEnum.Config:
                    return ".txt";
                case ResTypeEnum.CharacterTexture:
                case ResTypeEnum.Icon:
                case ResTypeEnum.UITexture:
                    return ".png";
                case ResTypeEnum.Scene:
                    return ".unity";
                case ResTypeEnum.Fonts:
                    return ".ttf";
                default:
                    return ".prefab";
            }
        }

        public override void PreparePacket()
        {
            OnPreparedPacket();
        }

        protected override void DestroyPacket()
        {
            OnDestroyPacket();
        }

        /// <summary>
        /// Null when a text is missing; missing art comes back blank from the engine.
        /// </summary>
        protected override LJResObject CreateResObject(string asset, ResTypeEnum type)
        {
            string assetPath = ToResourcesPath(LJResPath.GetResEditorPath(asset, type));

            switch (type)
            {
                case ResTypeEnum.Config:
                    {
                        TextAsset obj = Resources.Load<TextAsset>(assetPath);
                        return obj != null ? new LJResObjText(obj.text) : null;
                    }
                case ResTypeEnum.CharacterTexture:
                case ResTypeEnum.Icon:
                case ResTypeEnum.UITexture:
                    {
                        Texture obj = Resources.Load<Texture>(assetPath);
                        return obj != null ? new LJResObjTexture(obj) : null;
                    }
                case ResTypeEnum.Fonts:
                    {
                        Font obj = Resources.Load<Font>(assetPath);
                        return obj != null ? new LJResObjFont(obj) : null;
                    }
                case ResTypeEnum.Scene:
                    return new LJResObjLevel(LJPath.GetFileNameWithoutExtension(asset), null);
                case ResTypeEnum.Character:
                case ResTypeEnum.Effect:
                case ResTypeEnum.Sound:
                case ResTypeEnum.UI:
                case ResTypeEnum.Model:
                case ResTypeEnum.BMPFonts:
                    {
                        GameObject obj = Resources.Load<GameObject>(assetPath);
                        return obj != null ? new LJResObjGameObject(obj) : null;
                    }
                default:
                    return null;
            }
        }

        protected override IEnumerator CreateResObjectAsync(string asset, ResTypeEnum type, LJResPacket.FinishLoadResDelegate fishHandler, ResLoadedHandler Reshandler)
        {
            LJResObject resObj = CreateResObject(asset, type);
            yield return null;
            if (resObj != null)
                fishHandler(Reshandler, type, resObj, asset);
        }
    }
}
