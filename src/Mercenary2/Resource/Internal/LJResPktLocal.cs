/*
 * Loads a packet's assets from a bundle file under the persistent data path. When the file is
 * missing or lacks the asset, it falls back to Resources at path/asset. The synchronous
 * CreateResObject keeps the first bundle it opens in mSavedAB so later loads reuse it. Update
 * unloads that bundle after three calls, keeping loaded objects, unless an Icon or UITexture load
 * has flagged the packet; ReleaseAB unloads it fully. The coroutine path reuses mSavedAB when set
 * and calls the finish handler only for a non-null result.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    public class LJResPktLocal : LJResPacket
    {
        //释放AB前经过的Update次数
        private int mCount = 0;

        //非远程资源，保存资源给图标使用
        private AssetBundle mSavedAB = null;

        //非远程资源，判定是否是图标资源包
        private bool _IsIconPkt = false;

        public LJResPktLocal(string path) : base(path) { }

        public override void PreparePacket()
        {
            OnPreparedPacket();
        }

        protected override void DestroyPacket()
        {
            OnDestroyPacket();
        }

        //释放AB
        public override void ReleaseAB()
        {
            // The base release runs first. Unload(true) then also destroys objects already loaded
            // from the saved bundle, unlike the Unload(false) in Update. Clearing mSavedAB makes
            // the next load reopen the file.
            base.ReleaseAB();
            if (null != mSavedAB)
            {
                mSavedAB.Unload(true);
                mSavedAB = null;

            }
            // Frees assets that lost their last reference through the unload above.
            Resources.UnloadUnusedAssets();
            
        }

        /// <summary>
        /// Each call with a saved bundle on a non-icon packet adds one to mCount. At 3 the bundle
        /// is unloaded and mCount restarts at 0. For example, a bundle saved before three such
        /// calls is released on the third.
        /// </summary>
        public override void Update()
        {

            base.Update();
            //图标资源包的AB不释放
            if (null != mSavedAB&&!_IsIconPkt)
            {
                mCount++;
                if (mCount >= 3)
                {
                    mCount = 0;
                    // False keeps loaded assets alive, so objects already handed out stay valid.
                    // The next synchronous load reopens the file and saves the bundle again.
                    mSavedAB.Unload(false);
                    mSavedAB = null;

                }
            }
        
        
        }
        /// <summary>
        /// Tries the bundle first, then Resources at assetPath. On a miss, Character,
        /// CharacterTexture, Effect, Icon, UITexture and Model still return a wrapper around a
        /// constant Resources path. Config, Sound, UI, Fonts and BMPFonts return null instead.
        /// Scene always returns a level object, and an unknown type returns null.
        /// </summary>
        protected override LJResObject CreateResObject(string asset, ResTypeEnum type)
        {
            LJResObject resObj = null;
           
            // For example, path "ui" and asset "login" give the Resources path "ui/login" and the
            // bundle file persistentDataPath + "/ui". Every asset of a packet therefore shares one
            // bundle file.
            string assetPath = string.Format("{0}/{1}", path, asset);
            
            string bundle_path = Application.persistentDataPath + "/" + path;

            UnityEngine.Object final_obj = null;
            AssetBundle ab = null;
            // Without the file, ab and final_obj stay null, so each type falls through to
            // Resources and Scene gets a null bundle.
            if (File.Exists(bundle_path))
            { 
                try
                {
                    // Reuses the saved bundle when set and otherwise opens the file. An exception
                    // here or in Load lands in the empty catch and leaves final_obj null.
                    ab = null == mSavedAB?AssetBundle.CreateFromFile(bundle_path):mSavedAB;
                    
                    if (ab != null)
                    {
                        // Scene bundles are neither loaded from nor saved; the open bundle goes to
                        // LJResObjLevel below.
                        if (type != ResTypeEnum.Scene)
                        {                       
                          final_obj = ab.Load(asset);
                          //保存AB
                          if(mSavedAB==null)
                          { 
                            // Only the first bundle opened for a non-scene load is kept. Later
                            // calls reuse it until Update or ReleaseAB clears it.
                            mSavedAB = ab;
                          }
                        }
                    }
                }
                catch (System.Exception)
                {
             
                }
            }

            // Each branch casts the bundle result to its type. A missing or wrong-typed asset
            // becomes null and triggers the Resources lookup.
            if (type == ResTypeEnum.Character)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
                else
                {
                    // When neither source has the asset, Character wraps a constant Resources
                    // object instead of returning null. CharacterTexture, Effect, Icon, UITexture
                    // and Model do the same with their own constant paths.
                    resObj = new LJResObjGameObject(Resources.Load<GameObject>("BUG_001/BUG_001"));
                }
            }
            else if (type == ResTypeEnum.CharacterTexture)
            {
                Texture obj = final_obj as Texture;
                if (obj == null)
                {
                    obj = Resources.Load<Texture>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
                else
                {
                    resObj = new LJResObjTexture(Resources.Load<Texture>("BUG_001/BUG_001_TEX"));
                }
            }
            else if (type == ResTypeEnum.Config)
            {
                // Config, Sound, UI and Fonts have no such fallback and return null on a miss.
                TextAsset obj = final_obj as TextAsset;
                if (obj == null)
                {
                    obj = Resources.Load<TextAsset>(assetPath);
                }
                if (obj != null)
                {
                    // Only the text content is wrapped, not the TextAsset.
                    resObj = new LJResObjText(obj.text);
                }
            }
            else if (type == ResTypeEnum.Effect)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
                else
                {
                    resObj = new LJResObjGameObject(Resources.Load<GameObject>("BUG_001/BUG_001_TX"));
                }
            }
            else if (type == ResTypeEnum.Icon)
            {
            	// Flags the packet as an icon packet. The flag is never cleared in this class, so
            	// from here on Update keeps mSavedAB until ReleaseAB.
            	SetIsIconPkt();
                Texture obj = final_obj as Texture;
                if (obj == null)
                {
                    obj = Resources.Load<Texture>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
                else
                {
                    resObj = new LJResObjTexture(Resources.Load<Texture>("BUG_001/BUG_001_TEX"));
                }
            }
            else if (type == ResTypeEnum.Scene)
            {
                // Here ab is the saved bundle, a freshly opened bundle that is not saved, or null
                // when the file is missing or opening threw.
                resObj = new LJResObjLevel(LJPath.GetFileNameWithoutExtension(asset), ab);
            }
            else if (type == ResTypeEnum.Sound)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UI)
            {
                GameObject obj = final_obj as GameObject;
                if(obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UITexture)
            {
            	// UITexture also sets the icon-packet flag.
            	SetIsIconPkt();
                Texture obj = final_obj as Texture;
                if (obj == null)
                {
                    obj = Resources.Load<Texture>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
                else
                {
                    resObj = new LJResObjTexture(Resources.Load<Texture>("BUG_001/BUG_001_TEX"));
                }
            }
            else if (type == ResTypeEnum.Model)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
                else
                {
                    resObj = new LJResObjGameObject(Resources.Load<GameObject>("BUG_001/BUG_001"));
                }
            }
            else if (type == ResTypeEnum.Fonts)
            {
                Font obj = final_obj as Font;
                if (obj == null)
                {
                    obj = Resources.Load<Font>(assetPath);
                }

                if (obj != null)
                {
                    resObj = new LJResObjFont(obj);
                }
            }
            else if (type == ResTypeEnum.BMPFonts)
            {
                // BMPFonts skip the bundle and load only from Resources.
                GameObject obj =  Resources.Load<GameObject>(assetPath);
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
        /// UI特殊处理
        /// </summary>
        private void SetIsIconPkt()
        {
        	_IsIconPkt = true;
        }
        /// <summary>
        /// Reuses the kept bundle when one is open, else opens a fresh one and unloads it right
        /// after the load. Unlike the synchronous path, it keeps nothing and returns no placeholders.
        /// </summary>
        protected override IEnumerator CreateResObjectAsync(string asset, ResTypeEnum type,
            LJResPacket.FinishLoadResDelegate fishHandler,  ResLoadedHandler Reshandler)
        {
            LJResObject resObj = null;

            string assetPath = string.Format("{0}/{1}", path, asset);

            string bundle_path = Application.persistentDataPath + "/" + path;

            UnityEngine.Object final_obj = null;
            AssetBundle ab = null;
            if (File.Exists(bundle_path))
            {
                // There is no try/catch here, so an exception from opening or loading propagates
                // out of the coroutine instead of falling back to Resources.
                ab = null == mSavedAB ? AssetBundle.CreateFromFile(bundle_path) : mSavedAB;
                if (ab != null)
                {
                    if (type != ResTypeEnum.Scene)
                    {
                        final_obj = ab.Load(asset);
                        // Unloading with false keeps final_obj usable after its own bundle is
                        // freed.
                        if (ab != mSavedAB)
                            ab.Unload(false);

                    }
                }
            }
            if (type == ResTypeEnum.Character)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.CharacterTexture)
            {
                Texture obj = final_obj as Texture;
                if (obj == null)
                {
                    obj = Resources.Load<Texture>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Config)
            {
                TextAsset obj = final_obj as TextAsset;
                if (obj == null)
                {
                    obj = Resources.Load<TextAsset>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjText(obj.text);
                }
            }
            else if (type == ResTypeEnum.Effect)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.Icon)
            {
                Texture obj = final_obj as Texture;
                if (obj == null)
                {
                    obj = Resources.Load<Texture>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Scene)
            {
                // For Scene no unload happened above, so a freshly opened bundle reaches the level
                // object still open and is not saved to mSavedAB.
                resObj = new LJResObjLevel (LJPath.GetFileNameWithoutExtension(asset), ab);
            }
            else if (type == ResTypeEnum.Sound)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UI)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    // Renames the loaded prefab itself to the requested asset name; the
                    // synchronous path does not rename.
                    obj.name =asset;
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.UITexture)
            {
                Texture obj = final_obj as Texture;
                if (obj == null)
                {
                    obj = Resources.Load<Texture>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjTexture(obj);
                }
            }
            else if (type == ResTypeEnum.Model)
            {
                GameObject obj = final_obj as GameObject;
                if (obj == null)
                {
                    obj = Resources.Load<GameObject>(assetPath);
                }
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else if (type == ResTypeEnum.Fonts)
            {
                Font font = final_obj as Font;
                if (font == null)
                {
                    font = Resources.Load<Font>(assetPath);
                }

                if (font != null)
                {
                    resObj = new LJResObjFont(font);
                }

                // Logs the font, or the Resources path that failed; this is the only logging in
                // the class.
                Debug.Log("LJResPktLocal-Load Font res = " + (font == null ? "null: path = " + assetPath : font.ToString()));
            }
            else if (type == ResTypeEnum.BMPFonts)
            {
                GameObject obj = Resources.Load<GameObject>(assetPath);
                if (obj != null)
                {
                    resObj = new LJResObjGameObject(obj);
                }
            }
            else 
            {
                resObj = null;
            }
            
            // The result is yielded to the coroutine runner first. After it resumes, a non-null
            // result goes to the finish handler with the caller's handler, type and asset name,
            // and a null result is dropped.
            yield return resObj;
            if (resObj != null)
            {
                fishHandler(Reshandler,type, resObj, asset);
            }
            
            yield return null;
        }
    }
}
