/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.Entity.Scene;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using UnityEngine;
namespace Cymevel.Mercenary2.Behaviour
{
    public class LJBhvCommandEditor : MonoBehaviour
    {
    }
}
