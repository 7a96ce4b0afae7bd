// Stand-in for NGUI (the interface kit): an atlas of sprites. The art is not part of this
// build, so an atlas is known by its object's name and holds no images.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
