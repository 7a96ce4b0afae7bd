using UnityEngine;

/// <summary>
/// A reward box dropped in an alliance fight. Clicked, or at the battle's end, it flies over
/// flyTime seconds to just past the top-right corner of the screen and is then put away; it flies
/// only once.
/// </summary>
public class LJRewardBox : MonoBehaviour
{
    public float flyTime = 0.6f;

    private bool flying = false;
    private bool flown = false;
    private float elapsed = 0f;
    private Vector3 from;
    private Vector3 to;

    public bool IsFlying
    {
        get { return flying; }
    }

    public bool HasFlown
    {
        get { return flown; }
    }

    public void OnClick()
    {
        Fly();
    }

    public void Fly()
    {
        if (flying || flown || LJRewardBoxManager.Instance == null)
        {
            return;
        }
        from = transform.position;
        // The target lies as far from the camera as the box is now.
        float z = Camera.main != null ? Vector3.Distance(Camera.main.transform.position, from) : from.z;
        to = LJRewardBoxManager.Instance.GetBoxCameraPosition(z);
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
            flying = false;
            flown = true;
            gameObject.SetActive(false);
        }
    }
}
