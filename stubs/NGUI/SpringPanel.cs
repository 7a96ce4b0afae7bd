// Stand-in for NGUI (the interface kit): the spring that eases a scrolled panel back into place.
// The project only finds it on a panel and switches it off before placing the panel itself, so
// here it carries no motion of its own.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
