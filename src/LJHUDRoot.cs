using UnityEngine;

/// <summary>
/// Marks the interface object under which the floating battle texts are made; LJHUDRoot.go is that
/// object while it lives.
/// </summary>
public class LJHUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake()
    {
        go = gameObject;
    }

    void OnDestroy()
    {
        if (go == gameObject)
        {
            go = null;
        }
    }
}
