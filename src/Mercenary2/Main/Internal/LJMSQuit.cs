/*
 * Main state whose Enter, Update and Leave are all empty.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.Main.Internal
{
    public class LJMSQuit : LJMainState
    {
        public LJMSQuit()
        {

        }

        public override void Enter()
        {
           
        }

        public override void Update()
        {
        }

        public override void Leave()
        {
           
        }
    }
} 
