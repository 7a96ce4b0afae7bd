/*
 * Represents one mission node on the map. It loads its own prefab, hangs it on the map's seat slot
 * and, for Big, Elite and AllianceTuitu missions, adds a hero portrait that shows a color or a
 * gray variant. A hint on those missions loads a fixed effect and, half a second later, a standing
 * hero model with voice, then moves the map's "zhizhen" node onto the hero's arrow point.
 * PlayIdleAnim undoes all of that, and UnLoadAll releases everything including the portrait.
 * IsPlayEffect links the two states: while it is set, UpdateHeroImageState forces the gray
 * portrait. Loads are asynchronous, so the hero callback rechecks the transform before using it.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Entity.Internal;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Logic.Guide;

namespace Cymevel.Mercenary2.Entity.Map
{
    /// <summary>
    /// 副本Entity
    /// </summary>
    public class LJEntityMission : LJEntityAnimObject
    {
        /// <summary>
        /// 英雄头像彩图节点名
        /// </summary>
        private const string COLOR_IMG_NAME = "Tuitu_hero_dadian";
        /// <summary>
        /// 英雄头像灰图节点名
        /// </summary>
        private const string GRAY_IMG_NAME = "Tuitu_hero_dadian_hui";

        /// <summary>
        /// 副本是否已开启
        /// </summary>
        public bool IsOpen;
        /// <summary>
        /// 是否正在播放动作
        /// </summary>
        private bool IsPlayEffect;

        /// <summary>
        /// 头像实体
        /// </summary>
        public LJEntityModel _entityPic;
        /// <summary>
        /// 角色实体
        /// </summary>
        private LJEntityCharacter _entityChar;
        /// <summary>
        /// 特效实体
        /// </summary>
        private LJEntityModel _eneityEffect;
        /// <summary>
        /// 角色声音
        /// </summary>
        private LJSound _heroVoice;
        /// <summary>
        /// 指针特效节点
        /// </summary>
        private Transform zhizhenTran;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="missionSeatIndex">任务座次</param>
        /// <param name="missionID">任务ID</param>
        /// <param name="modelResId">模型ID</param>
        /// <param name="imageResId">头像ID</param>
        /// <param name="heroModelId">英雄模型ID</param>
        /// <param name="heroVoiceId">英雄语音ID</param>
        /// <param name="heroZoom">英雄缩放</param>
        public LJEntityMission(int missionSeatIndex, int missionID, int modelResId, int imageResId, int heroModelId, int heroVoiceId, float heroZoom, string missionName, byte missionType)
        {
            // missionType is cast straight to LJMissionType without a range check, so a byte with
            // no matching member keeps that raw value and matches none of the type branches below.
            this.MissionSeatIndex = missionSeatIndex;
            this.MissionId = missionID;
            this.ImageResId = imageResId;
            this.ModelResId = modelResId;
            this.HeroModelId = heroModelId;
            this.HeroVoiceId = heroVoiceId;
            this.HeroZoom = heroZoom;
            this.MissionName = missionName;
            this.MissionType = (LJMissionType)missionType;
        }

        /// <summary>
        /// 任务座次
        /// </summary>
        public int MissionSeatIndex { get; protected set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int MissionId { get; protected set; }

        /// <summary>
        /// 模型ID
        /// </summary>
        public int ModelResId { get; protected set; }

        /// <summary>
        /// 头像ID
        /// </summary>
        public int ImageResId { get; protected set; }

        /// <summary>
        /// 英雄模型ID
        /// </summary>
        public int HeroModelId { get; protected set; }

        /// <summary>
        /// 英雄语音ID
        /// </summary>
        public int HeroVoiceId { get; protected set; }

        /// <summary>
        /// 英雄缩放
        /// </summary>
        public float HeroZoom { get; protected set; }

        /// <summary>
        /// 副本名称
        /// </summary>
        public string MissionName { get; protected set; }

        /// <summary>
        /// 副本类型
        /// </summary>
        public LJMissionType MissionType { get; protected set; }

        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            // Preparation also fails when the cloned root has no BoxCollider, even though the base
            // has already created the clone.
            if (!base.PreparedRes(strName))
            {
                return false;
            }
            //检查
            BoxCollider ret = this.transform.GetComponent<BoxCollider>();
            if (ret == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 卸载所有
        /// </summary>
        public void UnLoadAll()
        {
            // Portrait, hero, effect and voice are each unloaded and nulled before the mission's
            // own Unload, so later calls see them as absent.
            if (_entityPic != null)
            {
                _entityPic.Unload();
                _entityPic = null;
            }
            if (_entityChar != null)
            {
                _entityChar.Unload();
                _entityChar = null;
            }
            if (_eneityEffect != null)
            {
                _eneityEffect.Unload();
                _eneityEffect = null;
            }
            if (_heroVoice != null)
            {
                _heroVoice.Unload(false);
                _heroVoice = null;
            }

            this.Unload();
        }

        /// <summary>
        /// 载入所有
        /// </summary>
        /// <param name="entityMap">副本所在的Entity地图</param>
        /// <param name="loadedHandler">加载完成回调</param>
        public void LoadAll(LJEntityMap entityMap, EntityLoadedHandler loadedHandler)
        {
            //进行副本预设load
            Load(ModelResId, () =>
            {
                // Runs only after the mission prefab is loaded, so the clone exists when it is
                // placed under the map's seat slot.
                entityMap.PutMission(MissionSeatIndex, this);

                // Small missions report completion right away; Big, Elite and AllianceTuitu report
                // only after their portrait loads, and any other type reaches neither call.
                if (MissionType == LJMissionType.Small)//小型副本不需加载英雄头像直接调用完成回调
                {
                    loadedHandler();
                }

                if (MissionType == LJMissionType.Big || MissionType == LJMissionType.Elite || MissionType == LJMissionType.AllianceTuitu)
                {
                    //查找到载入头像的挂点
                    Transform attachObj = FindChildObj(transform, "hero");
                    // The portrait is attached under the first node named "hero" that the
                    // depth-first search finds in the mission prefab.
                    _entityPic = new LJEntityModel();
                    //预设load头像
                    _entityPic.Load(ImageResId, () =>
                    {
                        _entityPic.SetParent(attachObj.gameObject);
                        // The caller's handler runs only after the portrait is parented, so code
                        // in it can already toggle the portrait images.
                        loadedHandler();
                    }, false);
                }
            }, false);
        }

        /// <summary>
        /// 设置父节点
        /// </summary>
        /// <param name="parent">父节点GameObject</param>
        public void SetParent(GameObject parent)
        {
            //检查
            if (this.transform == null || parent == null || parent.transform == null)
            {
                return;
            }
            // Local scale and rotation are saved because reparenting keeps the world pose;
            // restoring them keeps the prefab's own scale and tilt relative to the new slot, while
            // the position is snapped to the slot's origin.
            Vector3 scale = transform.localScale;
            Vector3 rot = transform.localEulerAngles;
            this.transform.parent = parent.transform;
            //设置位置
            this.transform.localPosition = Vector3.zero;
            //设置旋转角度
            this.transform.localEulerAngles = rot;
            //设置缩放
            this.transform.localScale = scale;
        }

        /// <summary>
        /// 检查是否为该已开启副本
        /// </summary>
        /// <param name="clickObj">点击节点</param>
        /// <returns>是否为此节点</returns>
        public bool CheckClickObject(GameObject clickObj)
        {
            //检查 检查ClickObject是否为此副本 且 副本已开启
            if (this.gameObject == clickObj)
            {
                // A match on a mission that is not open returns false, the same as no match;
                // CheckClickNoOpenObject matches regardless of IsOpen.
                return this.IsOpen;
            }
            return false;
        }

        /// <summary>
        /// 检查是否该未开启副本
        /// </summary>
        /// <param name="clickObj">点击节点</param>
        /// <returns>是否为此节点</returns>
        public bool CheckClickNoOpenObject(GameObject clickObj)
        {
            //检查
            if (this.gameObject == clickObj)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 更新副本状态
        /// </summary>
        public void UpdateHeroImageState()
        {
            //如果正在播放动作 则只显示灰色头像
            if (IsPlayEffect)
            {
                // While a hint effect plays, the portrait is forced gray, even for an open
                // mission; PlayIdleAnim clears the flag.
                this.SetHeroImageState(false);
            }

            //否则根据任务状态来记载彩色或灰色头像
            else
            {
                // For an idle mission the portrait follows IsOpen: an open mission shows the color
                // image, a closed one the gray image.
                this.SetHeroImageState(this.IsOpen);
            }
        }

        /// <summary>
        /// 播放副本空闲动画
        /// </summary>
        public void PlayIdleAnim()
        {
            //播放默认动画
            this.PlayAnimNotCrossFade("Idle", 2, 1);

            //停止指针动画
            if (zhizhenTran != null)
            {
                // Moving the pointer back under the mission keeps it from being destroyed with the
                // hero model unloaded below.
                zhizhenTran.parent = this.transform;
                // The node is hidden as well, so it only shows again when LoadStandHero reattaches
                // it.
                zhizhenTran.gameObject.SetActive(false);
            }

            //重置动作播放状态
            this.IsPlayEffect = false;
            //删除角色实体
            if (_entityChar != null)
            {
                // The hero, effect and voice are dropped so that the next PlayHintAnim loads them
                // again; the portrait is kept.
                _entityChar.Unload();
                _entityChar = null;
            }
            //删除特效实体
            if (_eneityEffect != null)
            {
                _eneityEffect.Unload();
                _eneityEffect = null;
            }
            //删除角色声音
            if (_heroVoice != null)
            {
                _heroVoice.Unload(false);
                _heroVoice = null;
            }
        }

        /// <summary>
        /// 播放提示动作
        /// </summary>
        public void PlayHintAnim()
        {
            //大型副本 除播放默认动画外还需载入与之关联的角色、特效与语音
            if (this.MissionType == LJMissionType.Big || this.MissionType == LJMissionType.Elite || this.MissionType == LJMissionType.AllianceTuitu)
            {
                // The flag is set before loading so UpdateHeroImageState shows the gray portrait
                // during the hint; LoadEffect loads only when no effect is held, so repeated hints
                // do not stack effects.
                this.IsPlayEffect = true;
                //载入特效
                this.LoadEffect();
                //播放动作
                this.PlayAnimNotCrossFade("Hint", 2, 1);
                //指针动画
                if (zhizhenTran == null)
                {
                    // The "zhizhen" node is looked up once and cached; it is hidden here and shown
                    // later, once LoadStandHero has attached it to the hero.
                    zhizhenTran = LJUIUtils.Instance.FindChild("zhizhen", this.transform, false);
                }
                if (zhizhenTran != null)
                {
                    zhizhenTran.gameObject.SetActive(false);
                }
            }

            //其他副本则只播放默认动画
            else
            {
                this.PlayAnimNotCrossFade("Hint", 2, 1);
            }
        }

        /// <summary>
        /// 播放破关动画
        /// </summary>
        /// <param name="starCount">战斗星数</param>
        public void PlayBreakAnim(int starCount)
        {
            // Small missions play Break regardless of starCount; AllianceTuitu and any other type
            // play nothing here.
            if (this.MissionType == LJMissionType.Small)
            {
                this.PlayAnimNotCrossFade("Break", 2, 1);
            }

            //大型副本,依据战斗星数来播放动画
            if (this.MissionType == LJMissionType.Big || this.MissionType == LJMissionType.Elite)
            {
                // Only 0 to 3 stars map to an animation, e.g. starCount 2 plays "Star2"; any other
                // count plays nothing.
                if (starCount == 0)
                {
                    this.PlayAnimNotCrossFade("Star0", 2, 1);
                }
                if (starCount == 1)
                {
                    this.PlayAnimNotCrossFade("Star1", 2, 1);
                }
                if (starCount == 2)
                {
                    this.PlayAnimNotCrossFade("Star2", 2, 1);
                }
                if (starCount == 3)
                {
                    this.PlayAnimNotCrossFade("Star3", 2, 1);
                }
            }
        }

        /// <summary>
        /// 设置头像显示状态
        /// </summary>
        /// <param name="isOpen">副本是否已开启</param>
        private void SetHeroImageState(bool isOpen)
        {
            //检查
            if (_entityPic == null)
            {
                // Missions without a loaded portrait, such as Small ones, are left unchanged.
                return;
            }

            //获取模型节点
            Transform modelNodeTran = _entityPic.GetTransform();

            //检查
            if (modelNodeTran == null)
            {
                return;
            }

            //如果父节点未激活，则激活之
            if (!modelNodeTran.parent.gameObject.activeSelf)
            {
                // The portrait's parent node is activated if it is off; otherwise neither image
                // could show.
                modelNodeTran.parent.gameObject.SetActive(true);
            }

            Transform colorImgNode = FindChildObj(modelNodeTran, COLOR_IMG_NAME);
            Transform grayImgNode = FindChildObj(modelNodeTran, GRAY_IMG_NAME);

            //显隐操作
            if (colorImgNode != null)
            {
                // When both images exist, exactly one of them is active: an open mission shows
                // color, a closed one shows gray.
                colorImgNode.gameObject.SetActive(isOpen);
            }
            if (grayImgNode != null)
            {
                grayImgNode.gameObject.SetActive(!isOpen);
            }
        }

        /// <summary>
        /// 查找节点
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <param name="name">节点名</param>
        /// <returns>目标节点</returns>
        private Transform FindChildObj(Transform parent, string name)
        {
            // Searches depth-first in child order, inactive nodes included, and returns the first
            // node whose name matches exactly and case-sensitively; the start node itself is not
            // tested.
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform child = parent.GetChild(i);

                if (child.name == name)
                {
                    return child;
                }
                //转向多层搜索
                if (child.childCount > 0)
                {
                    Transform retObj = FindChildObj(child, name);
                    if (retObj != null)
                    {
                        return retObj;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 载入特效
        /// </summary>
        private void LoadEffect()
        {
            if (_eneityEffect == null)
            {
                _eneityEffect = new LJEntityModel();
                // Every mission loads the same fixed effect id. The effect is parented to the
                // mission's parent slot rather than to the mission, and the hero is loaded once
                // the effect is ready.
                _eneityEffect.Load(148122, () =>
                {
                    //设置层数
                    NGUITools.SetLayer(_eneityEffect.GetGameObject(), 12);
                    //挂点
                    _eneityEffect.SetParent(transform.parent.gameObject);

                    // The hero appears half a second after the effect; LoadStandHero then rechecks
                    // that no hero is held and that the mission still has a transform.
                    LJBhvDelaySystem.Instance.DelayTime(LoadStandHero, 0.5f);
                }, false);
            }
        }

        /// <summary>
        /// 载入立绘
        /// </summary>
        private void LoadStandHero()
        {
            //检查
            if (_entityChar == null && transform != null)
            {
                // The ids and the zoom are copied into locals before the asynchronous load, and
                // the callback uses these copies.
                int heroModelId = this.HeroModelId;
                int heroVoiceId = this.HeroVoiceId;
                float scale = this.HeroZoom;
                float angle = 25f;
                _entityChar = new LJEntityCharacter();
                _entityChar.Load(heroModelId, () =>
                {
                    // The mission may have been unloaded while the hero was loading; in that case
                    // the hero is unloaded at once instead of being attached.
                    if (transform == null)
                    {
                        _entityChar.Unload();
                        return;
                    }

                    // The hero is tilted 25 degrees about the local x axis and scaled uniformly by
                    // HeroZoom, e.g. a zoom of 1.5 gives scale (1.5, 1.5, 1.5).
                    _entityChar.Trans.parent = transform;
                    _entityChar.Trans.localPosition = Vector3.zero;
                    _entityChar.Trans.localEulerAngles = new Vector3(angle, 0, 0);
                    _entityChar.Trans.localScale = Vector3.one * scale;
                    //设置层数
                    NGUITools.SetLayer(_entityChar.GameObj, 12);
                    //播放默认动画
                    _entityChar.PlayAnim("stand", 2, 1, (int)FighterAnimationLayer.Stand);
                    //预载入配置动画
                    _entityChar.PlayAnim("victory", 1, 1, (int)FighterAnimationLayer.Skill);

                    //载入语音
                    if (_heroVoice == null && heroVoiceId != 0)
                    {
                        // A voice is loaded only for a nonzero voice id and only if none is held,
                        // and it plays as soon as it finishes loading.
                        _heroVoice = new LJSound();
                        _heroVoice.Load(heroVoiceId, ()=> 
                        {
                            _heroVoice.Play();
                        });
                    }

                    // For this one hero model id, a child named "PERFAB" is hidden after loading.
                    if(heroModelId == 110431)
                    {
                        Transform ma2 = LJUIUtils.Instance.FindChild("PERFAB", _entityChar.Trans, false);
						if(ma2 != null)
						{
							ma2.gameObject.SetActive(false);
						}
                    }

                    //关联指针
                    Transform arrowNodeTran = LJUIUtils.Instance.FindChild("arrow", _entityChar.Trans, false);
                    if (zhizhenTran == null)
                    {
                        zhizhenTran = LJUIUtils.Instance.FindChild("zhizhen", this.transform, false);
                    }
                    //检查
                    if (arrowNodeTran == null || zhizhenTran == null)
                    {
                        return;
                    }

                    // The node is moved onto the hero's arrow node with a reset local pose at 0.3
                    // scale; if either node is missing, it stays hidden where it was.
                    zhizhenTran.parent = arrowNodeTran;
                    zhizhenTran.localPosition = Vector3.zero;
                    zhizhenTran.localRotation = Quaternion.identity;
                    zhizhenTran.localScale = new Vector3(0.3f, 0.3f, 0.3f);

                    // The node is not shown while the map guide is active.
                    if (!Singleton<LJGuideEventManager>.GetSingleton.isInMapGuideState())
                    {
                        zhizhenTran.gameObject.SetActive(true);
                    }
                }, false);
            }
        }
    }
}
