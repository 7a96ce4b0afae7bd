/*
 * Shows reward boxes and collectible drop items for a battle. Init registers a click handler on
 * the battle camera, loads a box effect template that is hidden once loaded, and preloads
 * side-frame textures keyed by quality. ShowBox clones that template per drop, and OnBattleEnd
 * makes every shown box fly away. Outside alliance fights, DropItem instead loads a per-item
 * effect that is placed in UI space and registered under a running index, which UseItem, FlyItem
 * and ClearItem use to reach it. DestroyResource releases everything Init and the drop methods
 * created.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Entity.DemageTexture;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.Logic.Battle;

public class LJRewardBoxManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Every cloned box object; only DestroyResource destroys these, so they outlive OnBattleEnd.
	/// </summary>
	List<UnityEngine.GameObject> effects = new List<UnityEngine.GameObject>();
	public static LJRewardBoxManager Instance;
	LJEffect effect;
		
	List<LJRewardBox> battleBoxList = new List<LJRewardBox>();
	/// <summary>
	/// Item ids of every drop routed through ShowBox, recorded even when the box template has not
	/// loaded yet.
	/// </summary>
	public List<int> battleBoxDropList = new List<int>();

	private List<LJEffect> battleDropItemEffectList = new List<LJEffect>();
	/// <summary>
	/// Drop item components keyed by the index taken from dropItemListIndex when each effect
	/// finishes loading.
	/// </summary>
	private Dictionary<int,LJBattleDropItem> battleDropItemList = new Dictionary<int, LJBattleDropItem>();
	
	private int dropItemListIndex = 0;
	UnityEngine.Camera mainCamera;
	
	void Awake()
	{
		Init();
	}
	
	public void Init()
	{
		Instance = this;
		LJCameraManager.Instance.Register3DUIClickEvent("BattleCamera",ClickBox);
		effect = new LJEffect();
		effect.Load(204009,OnLoadEffect, true);
		mainCamera = UnityEngine.Camera.main;
		
		// Textures from an earlier Init are unloaded and cleared first, so the Add calls below do
		// not meet duplicate keys.
		foreach (KeyValuePair<byte,LJEntityDemageTexture> tex in fullIconSide)
		{
			tex.Value.Unload();
		}
		foreach (KeyValuePair<byte,LJEntityDemageTexture> tex in fragIconSide)
		{
			tex.Value.Unload();
		}
		fullIconSide.Clear();
		fragIconSide.Clear();
		
		// Full boxes have frames for qualities 1 to 5 and fragments for 2 to 5; any other quality
		// leaves the side renderer's material untouched.
		LJEntityDemageTexture tex2 = new LJEntityDemageTexture();
		tex2.Load(159901, null, false);
		fullIconSide.Add(1, tex2);
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159902, null, false);
		fullIconSide.Add(2, tex2);
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159903, null, false);
		fullIconSide.Add(3, tex2);
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159904, null, false);
		fullIconSide.Add(4, tex2);
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159905, null, false);
		fullIconSide.Add(5, tex2);
		
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159912, null, false);
		fragIconSide.Add(2, tex2);
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159913, null, false);
		fragIconSide.Add(3, tex2);
		tex2 = new LJEntityDemageTexture();	
		tex2.Load(159914, null, false);
		fragIconSide.Add(4, tex2);
		tex2 = new LJEntityDemageTexture();
		tex2.Load(159915, null, false);
		fragIconSide.Add(5, tex2);
	}
	
	public void DestroyResource ()
	{
		// Destroys the boxes themselves; the list slot is nulled before the list is cleared.
		for (int i = 0; i < effects.Count; ++i)
		{
			if (effects[i] != null)
			{
				UnityEngine.Object.Destroy(effects[i]);
				effects[i] = null;
			}
		}
		effects.Clear();
		
		effect.Unload (false);
		
		// Drop effects are in this list from the moment DropItem starts loading them, so effects
		// whose load has not completed are unloaded too.
		for (int j=0; j<battleDropItemEffectList.Count; ++j)
		{
			if (battleDropItemEffectList[j] != null)
			{
				battleDropItemEffectList[j].Unload(false);
				battleDropItemEffectList[j] = null;
			}
		}
		
		battleDropItemEffectList.Clear();
		battleDropItemEffectList = null;
		battleDropItemList.Clear();
		battleDropItemList = null;

		battleBoxDropList.Clear();
		battleBoxDropList = null;
		
		foreach (KeyValuePair<byte,LJEntityDemageTexture> tex in fullIconSide)
		{
			tex.Value.Unload();
		}
		foreach (KeyValuePair<byte,LJEntityDemageTexture> tex in fragIconSide)
		{
			tex.Value.Unload();
		}
		fullIconSide.Clear();
		fragIconSide.Clear();
		
		fullIconSide = null;
		fragIconSide = null;
		
		Instance = null;
	}
	
	/// <summary>
	/// Does nothing visible until the template effect has loaded, because it clones effect.entity.
	/// </summary>
	public void ShowBox(int id,byte quality, bool full, UnityEngine.Vector3 pos, int itemId)
	{
		if (effect.entity != null)
		{
			UnityEngine.GameObject bigBox = UnityEngine.Object.Instantiate(effect.entity.GameObj) as UnityEngine.GameObject;
			bigBox.SetActive(true);
			bigBox.layer = 12;
			bigBox.transform.position = pos;
			if (UnityEngine.Camera.main != null)
			{
				UnityEngine.Vector3 v = UnityEngine.Camera.main.transform.forward;
				
				v.y = 0;
			}
			LJRewardBox box = bigBox.AddComponent<LJRewardBox>();
			effects.Add(bigBox);

			// The clone must have an "icon2" child whose first child holds the icon renderer at
			// index 0 and the side renderer at index 1.
			UnityEngine.Transform icon2 = bigBox.transform.FindChild("icon2");
			UnityEngine.Renderer iconRender = icon2.transform.GetChild(0).GetChild(0).gameObject.renderer;
			UnityEngine.Renderer sideRender = icon2.transform.GetChild(0).GetChild(1).gameObject.renderer;
			
			LJEntityDemageTexture tex = new LJEntityDemageTexture();
			// The icon texture is applied in the load callback, but the side frame is read now, so
			// a frame that has not finished loading is skipped.
			tex.Load(id, () => {
				iconRender.material.mainTexture = tex.texture;
					}, false);
			UnityEngine.Texture sideTex = null;
			if (full)
			{
				if (fullIconSide.ContainsKey(quality)&&fullIconSide[quality].texture!=null)
				{
					sideTex = fullIconSide[quality].texture;
				}
			}
			else
			{
				if (fragIconSide.ContainsKey(quality)&&fragIconSide[quality].texture!=null)
				{
					sideTex = fragIconSide[quality].texture;
				}
			}
			if (sideRender!=null && sideTex!= null)
			{
				sideRender.material.mainTexture = sideTex;
			}
			battleBoxList.Add(box);
		}
		
		battleBoxDropList.Add(itemId);
	}

	public UnityEngine.Vector3 GetBoxCameraPosition (float z)
	{
		// Screen point 50 pixels past the top-right corner at depth z; on a 1920 by 1080 screen
		// that is (1970, 1130, z).
		return mainCamera.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Screen.width+50, UnityEngine.Screen.height+50, z));
	}

	public UnityEngine.Vector3 GetDropItemCameraPosition (int index, float z)
	{
		// Maps the fixed screen point (10, 10) through the main camera's viewport into the UI
		// camera's world space.
		UnityEngine.Vector3 vec = mainCamera.ScreenToViewportPoint(new UnityEngine.Vector3(
				10,
				10,
				0));
		vec = UICamera.currentCamera.ViewportToWorldPoint(vec);
		return vec;
	}
	
	void ClickBox(UnityEngine.GameObject go)
	{
		if (go==null)
		{
			return;
		}
		LJRewardBox box = go.GetComponent<LJRewardBox>();
		if (box != null)
		{
			box.OnClick();
		}
	}

	void OnLoadEffect()
	{
		effect.entity.GameObj.SetActive(false);
	}
	
	private Dictionary<byte,LJEntityDemageTexture> fullIconSide = new Dictionary<byte, LJEntityDemageTexture>();
	private Dictionary<byte,LJEntityDemageTexture> fragIconSide = new Dictionary<byte, LJEntityDemageTexture>();
	
	/// <summary>
	/// Boxes stay in effects after flying, so DestroyResource can still destroy them.
	/// </summary>
	public void OnBattleEnd()
	{
		for (int i=0; i<battleBoxList.Count ;++i)
		{
			battleBoxList[i].Fly();
		}
		battleBoxList.Clear();
	}

	public void DropItem (int id, UnityEngine.Vector3 pos)
	{
		LJDtPItemTab tab = LJBattle.Instance.GetBattleItemTab(id);
		LJDtEquipTab tabEquip = null;
		// The equip table is consulted only when no battle item entry matches the id.
		if(tab == null)
			tabEquip = LJUIUtils.Instance.GetEquipTab(id);
		
		if (tab == null && tabEquip == null)
			return;
		
		if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
		{
			if(tab != null && tab.BattleItemType == 0)
			{
				// Item type 17 or 15 passes false as the full argument, picking the fragment frame
				// set.
				bool full = ( tab.Type == 17 || tab.Type == 15);
				this.ShowBox(tab.IconResId, tab.Quality,!full,pos,id);
			}
			else if(tabEquip != null)
			{
				this.ShowBox(tabEquip.IconResId, tabEquip.Quality,true,pos,id);
			}
			
			return;
		}
		
		// Outside alliance fights, equip-only ids produce nothing.
		if (tab == null)
			return;
		
		id = tab.BattleItemModel;
		LJEffect eff = new LJEffect();
		
		// The index is claimed inside the callback, so indices follow load completion order, and
		// items loaded while LJSingleBattle.Instance is null get none.
		eff.Load(id, () => {
			if (LJSingleBattle.Instance != null)
			{
				// World position goes to main camera viewport, then to UI camera world, with z
				// forced to 0 so it sits on the UI plane.
				eff.entity.GameObj.transform.position = UnityEngine.Camera.main.WorldToViewportPoint(pos);
				eff.entity.GameObj.transform.position = UICamera.currentCamera.ViewportToWorldPoint(eff.entity.GameObj.transform.position);
				eff.entity.GameObj.transform.position = new UnityEngine.Vector3(eff.entity.GameObj.transform.position.x, eff.entity.GameObj.transform.position.y, 0.0f);
				
				eff.entity.Play();
				
				LJBattleDropItem comp = eff.entity.GameObj.AddComponent<LJBattleDropItem>();
				
				battleDropItemList.Add(dropItemListIndex, comp);
				comp.Index = dropItemListIndex;
				dropItemListIndex += 1;
			}
						 }, true);
		
		battleDropItemEffectList.Add(eff);
	}

	/// <summary>
	/// Unknown indices are ignored, and the entry stays in the dictionary after OnUse.
	/// </summary>
	public void UseItem (int index)
	{
		if (battleDropItemList.ContainsKey(index))
		{
			battleDropItemList[index].OnUse();
		}
	}

	public void FlyItem (int index, int dropIndex,int itemId)
	{
		if (battleDropItemList.ContainsKey(dropIndex))
		{
			battleDropItemList[dropIndex].OnFly(index,itemId);
		}
	}
	
	public UnityEngine.Transform getFirstItemTrans()
	{
		if(battleDropItemList.Count > 0)
		{
			UnityEngine.GameObject pGameObject = battleDropItemList[0].gameObject;
			return pGameObject.transform;
		}
		return null;
	}

	public void ClearItem ()
	{
		// Reads keys 0 to Count-1, matching the indices handed out since the last reset; resetting
		// the counter afterwards restarts numbering at 0.
		for (int i = 0; i < battleDropItemList.Count; ++i)
		{
			battleDropItemList[i].OnUse();
		}
		battleDropItemList.Clear();
		dropItemListIndex = 0;
	}
}
