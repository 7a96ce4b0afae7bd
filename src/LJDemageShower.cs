/*
 * Shows floating text with a matching visual effect when an item is used. Init preloads ten
 * effects, keyed by consecutive ids, as hidden templates in DaojuEffect. It also builds a HUD text
 * holder under LJHUDRoot that is anchored to the screen centre. UseItem looks up a language entry
 * for the given string, clones the template for the given type, adds the entry's text in blue, and
 * parents the clone under the holder for five seconds. DestroyResource unloads the templates,
 * clears the static Instance and destroys the holder, so Init must have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Utils;
using System;
using Cymevel.Mercenary2.Character.Internal;
using Cymevel.Mercenary2.Entity.Effect;
using Cymevel.Mercenary2.PathManager;

public class LJDemageShower : MonoBehaviour
{
    /// <summary>
    /// 伤害飘字
    /// </summary>
    public static LJDemageShower Instance;
    public LJHUDText mText;

    /// <summary>
    /// Templates keyed 148201 to 148210 that stay inactive; UseItem shows clones of them, so the
    /// same template can be reused.
    /// </summary>
    public Dictionary<int, LJEntityEffect> DaojuEffect = new Dictionary<int, LJEntityEffect>();


    private void Awake()
    {
        // Init calls Dictionary.Add, which throws if a key already exists, so it fills the
        // dictionary only once per instance.
        Init();
    }
    public void Init()
    {
        Instance = this;

        for (int i = 148201; i <= 148210; i++)
        {
            LJEntityEffect effect = new LJEntityEffect();
            effect.Load(i, null, false);
            // Deactivated right after loading so the template itself never appears on screen.
            effect.SetActive(false);
            DaojuEffect.Add(i,effect);
        }
       
        GameObject go = new GameObject("DaoJuText");
        go.layer = 8;
        // NGUITools.AddChild instantiates a copy of go under LJHUDRoot.go, so the temporary
        // original is destroyed once the child exists.
        GameObject text = NGUITools.AddChild(LJHUDRoot.go, go);
        text.transform.localPosition = Vector3.zero;
        UnityEngine.Object.Destroy(go);
        go = null;
        mText = text.AddComponent<LJHUDText>();
        UIAnchor ac = text.AddComponent<UIAnchor>();
        ac.pixelOffset.y = 200;
        ac.side = UIAnchor.Side.Center;
        // The anchor positions the holder once, at centre with a 200 pixel y offset, and then
        // stops updating.
        ac.runOnlyOnce = true;
    }

    public void UseItem(FloatTextAndNumType type, String s, Vector3 p, float time)
    {
        var lanTab = LJUIUtils.Instance.GetLanTab(s);
        // A string with no language entry produces neither text nor effect.
        if (lanTab != null)
        {
            GameObject ef = null;

            // Types map to template ids in declaration order, e.g. Miss to 148201 and
            // PhysicalAndMagicAttack to 148210.
            switch (type)
            {
                case FloatTextAndNumType.Miss:
                    ef = Instantiate(Instance.DaojuEffect[148201].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.PhysicalDefence:
                    ef = Instantiate(Instance.DaojuEffect[148202].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.MagicDefence:
                    ef = Instantiate(Instance.DaojuEffect[148203].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.Invincibility:
                    ef = Instantiate(Instance.DaojuEffect[148204].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.PhysicalAndMagicDefence:
                    ef = Instantiate(Instance.DaojuEffect[148205].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.RemoveHurt:
                    ef = Instantiate(Instance.DaojuEffect[148206].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.MagicAttack:
                    ef = Instantiate(Instance.DaojuEffect[148207].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.PhysicalAttack:
                    ef = Instantiate(Instance.DaojuEffect[148208].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.AttackSpeed:
                    ef = Instantiate(Instance.DaojuEffect[148209].GameObj) as GameObject;
                    break;
                case FloatTextAndNumType.PhysicalAndMagicAttack:
                    ef = Instantiate(Instance.DaojuEffect[148210].GameObj) as GameObject;
                    break;
            }

            mText.Add(lanTab.KeyShow, Color.blue, 1f, lanTab.ExampleID, false);

            // Parenting under the text holder at local zero places the effect at the holder's
            // anchored centre.
            ef.transform.parent = mText.transform;
            ef.transform.localPosition = Vector3.zero;
            ef.SetActive(true);

            // The clone removes itself five seconds after it is shown.
            UnityEngine.Object.Destroy(ef, 5f);

        }
    }

    public void DestroyResource()
    {
        for (int i = 148201; i <= 148210; i++)
        {
            // Indexes every id directly, so all ten keys that Init added must still be present.
            DaojuEffect[i].Unload();
            DaojuEffect[i] = null;
           
        }
        DaojuEffect.Clear();
        Instance = null;

        //清空残余飘字
        if (null != mText)
        {
            // Destroying the holder also removes any effect clones still parented under it.
            UnityEngine.Object.Destroy(mText.gameObject);
            mText = null;
        }
    }




}
