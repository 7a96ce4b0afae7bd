using Cymevel.Mercenary2.Logic.Battle;
using UnityEngine;

/// <summary>
/// An item dropped in a battle, shown on the interface plane. A click hands its Index to the
/// battle, which answers with OnUse (used on the spot: it goes away) or OnFly (it flies over
/// flyTime seconds to the item bar and then goes away).
/// </summary>
public class LJBattleDropItem : MonoBehaviour
{
    /// <summary>
    /// Key of this drop in LJRewardBoxManager, given by the battle back with its answer.
    /// </summary>
    public int Index;

    public float flyTime = 0.5f;

    /// <summary>
    /// The item bar slot it flies to and the item it carries, once OnFly is called.
    /// </summary>
    public int SlotIndex { get; private set; }
    public int ItemId { get; private set; }

    private bool done = false;
    private bool flying = false;
    private float elapsed = 0f;
    private Vector3 from;
    private Vector3 to;

    public bool IsDone
    {
        get { return done; }
    }

    void OnClick()
    {
        if (done || flying || LJSingleBattle.Instance == null)
        {
            return;
        }
        LJSingleBattle.Instance.ClickDropItem(Index);
    }

    public void OnUse()
    {
        flying = false;
        done = true;
        gameObject.SetActive(false);
    }

    public void OnFly(int index, int itemId)
    {
        if (done || LJRewardBoxManager.Instance == null)
        {
            return;
        }
        SlotIndex = index;
        ItemId = itemId;
        from = transform.position;
        to = LJRewardBoxManager.Instance.GetDropItemCameraPosition(index, from.z);
        elapsed = 0f;
        flying = true;
    }

    void Update()
    {
        if (!flying)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float t = flyTime <= 0f ? 1f : Mathf.Clamp01(elapsed / flyTime);
        transform.position = Vector3.Lerp(from, to, t);
        if (t >= 1f)
        {
            OnUse();
        }
    }
}
