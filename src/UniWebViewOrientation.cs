/*
 * Two web view orientations; Portrait is 0, the default value.
 */
using UnityEngine;

public enum UniWebViewOrientation
{
    Portrait,
    LandScape,
}
