/*
 * Holds one guide step's settings as a lazily recreated singleton: the target names, highlight
 * flag, arrow direction, text, circle and guider positions and sizes. guideId and nextId start at
 * -1, highlighting starts on, and the direction starts as LEFT.
 */
namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataGuide : LJUIData
    {
        public bool isGuider = false;
        public bool isScreen = false;
        public int guideId = -1;
        public int nextId = -1;
        public string cricleTargetName = string.Empty;
        public string targetCaremaName = string.Empty;
        public string panelOrScreenName = string.Empty;
        public string targetWigetName = string.Empty;
        public bool isHightLight = true;
        public GuideDirection guideDirection = GuideDirection.LEFT;
        public string content = string.Empty;

        public UnityEngine.Vector3 circlePosition = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 cityRotation = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 CircleSize = UnityEngine.Vector3.one;
        public UnityEngine.Vector3 guiderPosition = UnityEngine.Vector3.zero;
        public bool isBattle = false;

        static LJUIDataGuide handler = null;
        /// <summary>
        /// A disposed instance is dropped and rebuilt, so every field returns to its default value.
        /// </summary>
        public static LJUIDataGuide Instance 
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }

                if (handler == null )
                {
                    handler = new LJUIDataGuide();
                }

                return handler;
            }
        }
    }
}
