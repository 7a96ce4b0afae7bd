/*
 * Wraps one NGUI node that carries either a UITexture or a UISprite, and routes each display call
 * to whichever one Initial found, trying the texture first. Icons load asynchronously through
 * LJEntityIcon. SetIcon loads a single texture. SetMaskIcon gives the texture its own material
 * copy, sets isMask, loads the icon and then the mask icon, and pushes both into shader properties
 * only once both exist. isMask decides which branch SetTexture takes, so it must be set before the
 * load callbacks fire. Destroy unloads both icons and drops the component references before the
 * base teardown.
 */
using System;
using Cymevel.Mercenary2.Entity;
using UnityEngine;
using Cymevel.Mercenary2.Entity.UI;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    /// <summary>
    /// 图片控件
    /// </summary>
    public class LJUIImage : LJUIWidget
    {
        /// <summary>
        /// Set by Initial when the node has a UITexture. When this is non-null, nguiSprite stays
        /// null, and every method that handles both tries the texture first.
        /// </summary>
        protected UITexture nguiTexture;        //图片
        /// <summary>
        /// Looked up only when the node has no UITexture.
        /// </summary>
        protected UISprite  nguiSprite;         //精灵        
        /// <summary>
        /// Currently loading or loaded main icon. SetIcon and SetMaskIcon replace it, and the load
        /// callbacks and GetImageTexture read it.
        /// </summary>
        protected LJEntityIcon icon;            //图标
        /// <summary>
        /// Second icon in the SetMaskIcon chain, loaded only after the main icon finishes.
        /// </summary>
        protected LJEntityIcon maskIcon;        //遮罩
        /// <summary>
        /// Set by SetMaskIcon and not cleared anywhere in this class. While true, SetTexture writes
        /// into the material instead of swapping materials.
        /// </summary>
        protected bool         isMask;          //是否遮罩
        /// <summary>
        /// Material the UITexture held at Initial. SetTexture restores it when the widget is not
        /// masked and no material is passed.
        /// </summary>
        protected Material oldMat;			    //老材质
        /// <summary>
        /// Compared with the requested id in SetIcon so that a matching id skips the reload.
        /// </summary>
        private   int     cacheId    = -1;      //缓存ID
        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="name">图片名称</param>
        /// <param name="tran">图片节点</param>
        public LJUIImage(string name, Transform tran)
            : base(name, tran)
        {
        }

        ///初始化UI
        protected override bool Initial()
        {
            // Base initialisation must succeed first. After that the node must hold a UITexture or
            // a UISprite, or initialisation fails.
            if (base.Initial())
            {
                // With no cached transform the component checks are skipped and Initial still
                // returns true, leaving both components null so the setters do nothing.
                if (cachedTransform != null)
                {
                    nguiTexture = cachedTransform.GetComponent<UITexture>();
                    if (nguiTexture == null)
                    {
                        nguiSprite = cachedTransform.GetComponent<UISprite>();
                        if (nguiSprite == null)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        oldMat = nguiTexture.material;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置图片贴图
        /// </summary>
        /// <param name="tex">贴图文件</param> 
        public void SetTexture(Texture tex , Material mat = null)
        {
            // Sprite-only widgets ignore this call.
            if (nguiTexture != null)
            {
                // Masked path: the shader samples _IconTex, and mat is ignored so the per-widget
                // material copy made by SetMaskIcon is kept.
                if (isMask && nguiTexture.material != null)
                {
                    nguiTexture.material.SetTexture("_IconTex", tex);
                    nguiTexture.mainTexture = tex;
                }
                else
                {
                    nguiTexture.mainTexture = tex;
                    if(mat != null)
                    {
                        nguiTexture.material = mat;
                    }
                    else
                    {
                        // Passing no material restores the one captured in Initial, undoing any
                        // earlier custom material.
                        nguiTexture.material = oldMat;
                    }
                }                
            }
        }

        /// <summary>
        /// 设置图片遮罩贴图
        /// </summary>
        /// <param name="tex">遮罩贴图文件</param>        
        public void SetMaskTexture(Texture tex)
        {
            // Writes the border texture into the current material. When called from the mask
            // callback, that material is already the per-widget copy made by SetMaskIcon.
            if (nguiTexture != null && nguiTexture.material != null)
            {
                nguiTexture.material.SetTexture("_BorderTex", tex);
            }
        }
        /// <summary>
        /// 设置图片显示资源
        /// </summary>
        /// <param name="iconId">图片资源id</param>
        public void SetIcon(int iconId)
        {
            // Otherwise the old icon is unloaded before a new one starts loading, and OnIconOK
            // applies the texture once it is ready.
            if (cacheId != iconId)
            {
                //清空原来的资源
                if (icon != null)
                {
                    icon.Unload();
                    icon = null;
                }

                //加载并设置新资源
                icon = new LJEntityIcon();
                icon.Load(iconId, OnIconOK);
            }
        }
        /// <summary>
        /// 设置遮罩图片显示资源
        /// </summary>
        /// <param name="iconId">图片资源id</param>
        /// <param name="maskIconId">遮罩图片资源id</param>
        public void SetMaskIcon(int iconId, int maskIconId)
        {
            if (nguiTexture != null && nguiTexture.material != null)
            {
                isMask = true;                
                // new Material copies the current material, so the later _IconTex, _BorderTex and
                // _BorderColor writes affect only this widget. Each call makes another copy.
                nguiTexture.material = new Material(nguiTexture.material);

                //加载并设置新资源
                if (icon != null)
                {
                    icon.Unload();
                }
                icon = new LJEntityIcon();
                // Chains the loads: the mask icon is requested only after the main icon finishes,
                // with maskIconId captured by the closure.
                icon.Load(iconId, delegate() {
                    this.OnLoadIconOK(maskIconId);
                });
            }
        }

        /// <summary>
        /// 设置遮罩颜色
        /// </summary>
        /// <param name="col">颜色值</param>
        public void SetMaskColor(Color col)
        {
            // Does nothing until SetMaskIcon has set isMask.
            if (isMask && nguiTexture != null && nguiTexture.material != null)
            {
                nguiTexture.material.SetColor("_BorderColor", col);
            }
        }
        /// <summary>
        /// 设置遮罩颜色
        /// </summary>
        /// <param name="colStr">颜色代码,如：6be06e</param>
        public void SetMaskColor(string colStr)
        {
            Color col = new Color();
            // colStr needs at least six characters, because Substring throws on shorter input.
            // Each pair goes through UIUtils.HexStringToInt and is scaled by 1/255, so a pair
            // worth 255 gives 1.0 and one worth 0 gives 0. Alpha keeps the zero from new Color().
            string redStr = colStr.Substring(0, 2);
            string greenStr = colStr.Substring(2, 2);
            string blueStr = colStr.Substring(4, 2);
            col.r = (UIUtils.HexStringToInt(redStr))/255.0f;
            col.g = (UIUtils.HexStringToInt(greenStr))/255.0f;
            col.b = (UIUtils.HexStringToInt(blueStr))/255.0f;
            SetMaskColor(col);
        }
        /// <summary>
        /// 遮罩纹理加载成功后处理逻辑
        /// </summary>
        private void OnMaskIconOk()
        {
            // Applies nothing if either icon was dropped before the mask load finished, for
            // example by Destroy.
            if (icon == null || maskIcon == null)
            {
                return;
            }
            //设置贴图
            SetTexture(icon.texture);
            // SetTexture runs first and, with isMask true, writes _IconTex; the border texture
            // then goes into the same material.
            SetMaskTexture(maskIcon.texture);
        }
        /// <summary>
        /// 图片加载成功后处理逻辑
        /// </summary>
        private void OnIconOK()
        {
            // Guards against a load callback arriving after Destroy has nulled the icon.
            if (icon == null)
                return;
            SetTexture(icon.texture);
        }
        /// <summary>
        /// 遮罩图片加载成功后处理逻辑
        /// </summary>
        /// <param name="maskIconId">遮罩图片id</param>
        private void OnLoadIconOK(int maskIconId)
        {
            // Replaces any previous mask icon before loading the new one. OnMaskIconOk finishes
            // the chain.
            if (maskIcon != null)
            {
                maskIcon.Unload();
            }
            maskIcon = new LJEntityIcon();
            maskIcon.Load(maskIconId, OnMaskIconOk);
        }

        /// <summary>
        /// 设置控件显示影藏
        /// </summary>
        /// <param name="isvisible">true-显示 false-影藏</param>
        public void SetVisible(bool isvisible)
        {
            // Toggles the component's own GameObject, which is the node given to the constructor.
            if (nguiTexture != null)
            {
                //设置对象显示
                NGUITools.SetActive(nguiTexture.gameObject, isvisible);
            }
            else if (nguiSprite != null)
            {
                //设置对象显示
                NGUITools.SetActive(nguiSprite.gameObject, isvisible);
            }
        }
        /// <summary>
        /// 设置图片颜色
        /// </summary>
        /// <param name="col">图片颜色值</param>
        public void SetColor(Color col)
        {
            if (nguiTexture != null)
            {
                nguiTexture.color = col;
            }
            else if (nguiSprite != null)
            {
                nguiSprite.color = col;
            }
        }
        /// <summary>
        /// 设置图片大小
        /// </summary>
        /// <param name="size">图片大小</param>
        public void SetSize(Vector2 size)
        {
            if (nguiTexture != null)
            {
                // The int cast truncates fractional sizes, so 99.7 becomes 99.
                nguiTexture.width = (int)size.x;
                nguiTexture.height = (int)size.y;
            }
            else if (nguiSprite != null)
            {
                nguiSprite.width = (int)size.x;
                nguiSprite.height = (int)size.y;
            }
        }
        /// <summary>
        /// 设置图片尺寸信息完美适应图片大小 
        /// </summary>
        public void MakePixelPerfect()
        {
            if (nguiTexture != null)
            {
                nguiTexture.MakePixelPerfect();
            }
            else if (nguiSprite != null)
            {
                nguiSprite.MakePixelPerfect();
            }
        }
        /// <summary>
        /// 获得图片尺寸信
        /// </summary>
        /// <returns>控件宽高尺寸</returns>
        public Vector2 GetSize()
        {
            if (nguiTexture != null)
            {
                // Reading the size can change it. If the widget's width or height differs from its
                // texture's, MakePixelPerfect runs first and the returned size reflects that
                // resize; for example, a 100x100 widget holding a 128x64 texture is resized before
                // being read.
                if (nguiTexture.mainTexture != null && (nguiTexture.width != nguiTexture.mainTexture.width || nguiTexture.height != nguiTexture.mainTexture.height))
                {
                    nguiTexture.MakePixelPerfect();
                }
                return new Vector2(nguiTexture.width, nguiTexture.height);
            }
            else if (nguiSprite != null)
            {
                return new Vector2(nguiSprite.width, nguiSprite.height);
            }
            else
            {
                // Returned when neither a texture nor a sprite component exists.
                return Vector2.zero;
            }
        }

        /// <summary>
        /// 通过图片名称设置图片的精灵
        /// </summary>
        /// <param name="spriteName">精灵名称</param>
        public void SetSpriteByName(string spriteName)
        {
            if (nguiSprite != null)
            {
                nguiSprite.spriteName = spriteName;
            }
        }
        /// <summary>
        /// 设置精灵图片组和精灵名称
        /// </summary>
        /// <param name="EntityAtlas">精灵图片组</param>
        /// <param name="spriteName">精灵名称</param>
        public void SetAtlasAndSpriteName(LJEntityUIAtlas EntityAtlas, string spriteName)
        {
            if (nguiSprite != null)
            {
                // EntityAtlas must be non-null. The atlas is assigned before the sprite name.
                nguiSprite.atlas = EntityAtlas.Atlas;
                nguiSprite.spriteName = spriteName;
            }
        }
        /// <summary>
        /// 设置图片层级
        /// </summary>
        /// <param name="depth">设置图片的层级</param>
        public void SetDepth(int depth)
        {
            if (nguiTexture != null)
            {
                nguiTexture.depth = depth;
            }
            else if (nguiSprite != null)
            {
                nguiSprite.depth = depth;
            }
        }
        /// <summary>
        /// 获得图片层级信息
        /// </summary>
        /// <returns>图片层级,没有控件则返回0</returns>
        public int GetDepth()
        {
            if (nguiTexture != null)
            {
                return nguiTexture.depth;
            }
            else if (nguiSprite != null)
            {
                return nguiSprite.depth;
            }

            return 0;
        }
        /// <summary>
        /// 设置控件变灰
        /// </summary>
        /// <param name="isGrey">true: 变灰，false: 变彩</param>
        public void SetGrey(bool isGrey)
        {
            // Greys the whole node through UIUtils, whichever component it holds.
            UIUtils.SetWidgetGrey(cachedTransform, isGrey);
        }
        /// <summary>
        /// 特效图变灰
        /// </summary>
        /// <param name="isGrey">是否变灰</param>
        public void SetTextureGreyEffect(bool isGrey)
        {
            if (nguiTexture != null && nguiTexture.material != null)
            {
                int grey = isGrey ? 1 : 0;
                // The material's _GreySwitch is set to 1 for grey and 0 for colour.
                nguiTexture.material.SetInt("_GreySwitch", grey);
            }
        }
        /// <summary>
        /// 获取GameObject对象
        /// </summary>
        /// <returns>GameObject对象</returns>
        public GameObject GetTweenObj()
        {
            return cachedTransform.gameObject;
        }

        /// <summary>
        /// 设置filled类型sprite的值
        /// </summary>
        /// <param name="val">数值</param>
        public void SetFillValue(float val)
        {
            // Only filled sprites take the value; textures and other sprite types ignore it.
            if (nguiSprite != null && nguiSprite.type == UIBasicSprite.Type.Filled)
            {
                nguiSprite.fillAmount = val;
            }
        }
        /// <summary>
        /// 摧毁对象
        /// </summary>
        public override void Destroy()
        {
            // Unloads both icons and nulls them so that any late load callback hits its null check
            // and returns.
            if (icon != null)
            {
                icon.Unload();
                icon = null;
            }
            if (maskIcon != null)
            {
                maskIcon.Unload();
                maskIcon = null;
            }
            oldMat = null;
            nguiTexture = null;
            nguiSprite = null;
            base.Destroy();
        }
        /// <summary>
        /// 获取图片对象的texture
        /// </summary>
        /// <returns>图片纹理,没有则返回空</returns>
        public Texture GetImageTexture()
        {
            if (icon != null)
            {
                return icon.texture;
            }
            return null;
        }
        /// <summary>
        /// 获取图片遮罩对象的texture
        /// </summary>
        /// <returns>遮罩纹理,没有则返回空</returns>
        public Texture GetMaskTexture()
        {
            if (maskIcon != null)
            {
                return maskIcon.texture;
            }
            return null;
        }

        /// <summary>
        /// 让Image满屏显示, 通过设置NGUI中的Image对象沾满一个界面
        /// </summary>
        public void SetFullScreen()
        {
            if (nguiTexture != null)
            {
                // Only texture-backed widgets are stretched; the sizing itself is done by
                // LJUIUtils.MakeFullBackImage.
                LJUIUtils.Instance.MakeFullBackImage(this);
            }
        }
    }
}
