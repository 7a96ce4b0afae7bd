/*
 * Remote packet that downloads an asset bundle from path plus ".pkt", keeps it in assetBundle
 * until destroy and builds resource wrappers from it by type. Both load paths first check that the
 * bundle contains the asset name and give nothing when it does not. Scene gets the whole bundle,
 * and BMPFonts load through Resources.LoadAssetAtPath. Every other type loads the named asset and
 * wraps it only when the cast succeeds, with no fallback object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
	public class LJResPktRemoteAssetBundle : LJResPktRemote
	{
        /// <summary>
        /// Null until the download completes and again after destroy. The load methods call
        /// Contains on it directly, so they must run after PreparePacket has finished and before
        /// DestroyPacket.
        /// </summary>
        protected AssetBundle assetBundle;

        public LJResPktRemoteAssetBundle(string path, ushort version) :
            base(path, version) { }

        /// <summary>
        /// Called each time a download starts, from PreparePacket or RemoteLoading.
        /// </summary>
        protected override string GetUrl()
        {
            // For example, path "ui/main" gives the URL "ui/main.pkt".
            return String.Format("{0}.pkt", path);
        }

        protected override void PreparePacketImp(LJResWWW www)
        {
            // Keeps the bundle the completed download produced; it stays loaded until
            // DestroyPacketImp.
            assetBundle = www.Asset;
        }

        /// <summary>
        /// Called by the sealed DestroyPacket in the base, before OnDestroyPacket.
        /// </summary>
        protected override void DestroyPacketImp()
        {
            // Unloads the bundle, keeping objects already loaded from it, then drops the reference.
            if (assetBundle != null)
            {
                assetBundle.Unload(false);
            }
            assetBundle = null;
        }

        /// <summary>
        /// The base CreateResObject forwards here. The remote base's coroutine would forward here
        /// too, but this class overrides the coroutine with its own switch.
        /// </summary>
        protected override LJResObject CreateResObjectImp(string asset, ResTypeEnum type)
        {
           
            // The name check comes before the type switch, so a missing name returns null for
            // every type, Scene and BMPFonts included.
            if (!assetBundle.Contains(asset))
            {
                return null;
            }
            LJResObject resObj = null;
            // Each branch loads the asset and casts it to the expected type. A wrong type casts to
            // null and the method returns null.
            if (type == ResTypeEnum.Character)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.CharacterTexture)
            {
                Texture obj = assetBundle.Load(asset) as Texture;
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Config)
            {
                TextAsset obj = assetBundle.Load(asset) as TextAsset;
                if (obj != null)
                {
                    // Config keeps only the asset's text.
                    resObj = new LJResObjText(obj.text);
                }
            }
            else if (type == ResTypeEnum.Effect)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.Icon)
            {
                Texture obj = assetBundle.Load(asset) as Texture;
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Scene)
            {
                // Scene receives the whole bundle instead of a loaded asset, and destroying the
                // packet unloads that same bundle.
                resObj = new LJResObjLevel(LJPath.GetFileNameWithoutExtension(asset), assetBundle);
            }
            else if (type == ResTypeEnum.Sound)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UI)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UITexture)
            {
                Texture obj = assetBundle.Load(asset) as Texture;
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Model)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.Fonts)
            {
                Font font = assetBundle.Load(asset) as Font;
                if (font != null)
                {
                    resObj = new LJResObjFont(font);
                }
            }
            else if (type == ResTypeEnum.BMPFonts)
            {
                // BMPFonts bypass the bundle: asset is used as a project path for
                // Resources.LoadAssetAtPath, yet it must still pass the Contains check above.
                GameObject obj = Resources.LoadAssetAtPath<GameObject>(asset);
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else 
            {
                resObj = null;
            }

            return resObj;
        }

        /// <summary>
        /// Same type mapping as the synchronous path.
        /// </summary>
        protected override IEnumerator CreateResObjectAsync(string asset, ResTypeEnum type,
            LJResPacket.FinishLoadResDelegate fishHandler, ResLoadedHandler Reshandler)
        {
            if (!assetBundle.Contains(asset))
            {
                // Stops the coroutine when the bundle lacks the asset.
                yield break;
            }

            LJResObject resObj = null;
            if (type == ResTypeEnum.Character)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.CharacterTexture)
            {
                Texture obj = assetBundle.Load(asset) as Texture;
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Config)
            {
                TextAsset obj = assetBundle.Load(asset) as TextAsset;
                if (obj != null)
                {
                    resObj = new LJResObjText(obj.text);
                }
            }
            else if (type == ResTypeEnum.Effect)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.Icon)
            {
                Texture obj = assetBundle.Load(asset) as Texture;
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Scene)
            {
                resObj = new LJResObjLevel(LJPath.GetFileNameWithoutExtension(asset), assetBundle);
            }
            else if (type == ResTypeEnum.Sound)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UI)
            {
                // UI objects are not renamed here, unlike in the local packet's coroutine.
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UITexture)
            {
                Texture obj = assetBundle.Load(asset) as Texture;
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Model)
            {
                GameObject obj = assetBundle.Load(asset) as GameObject;
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.Fonts)
            {
                // A missing font just leaves the result null; nothing is logged here.
                Font font = assetBundle.Load(asset) as Font;
                if (font != null)
                {
                    resObj = new LJResObjFont(font);
                }
            }
            else if (type == ResTypeEnum.BMPFonts)
            {
                GameObject obj = Resources.LoadAssetAtPath<GameObject>(asset);
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else 
            {
                resObj = null;
            }            
            // Yields the object to the coroutine runner before calling the finish handler, so the
            // handler runs only after the runner resumes. A null result skips the handler.
            yield return resObj;
            if (resObj != null)
            {
                fishHandler(Reshandler,type, resObj, asset);
            }
            // The final null yield ends the coroutine one step after the handler.
            yield return null;
        }
	}
}
