/*
 * Holds the fields of one story dialogue line: its id, the next line's id, the speaker's name and
 * head side, the text, and the model's animation, rotation, scale and position strings. They sit
 * behind one lazily created shared instance.
 */
using Cymevel.Mercenary2.UI.Data;

using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataStory : LJUIData { 
        
        public int StoryId = -1;
        public int modelId = -1;
        public int nextStoryId = -1;
        public string npcName = string.Empty;
        public HeadPositionType headType = HeadPositionType.LEFT;
        public string TalkContent = string.Empty;
        public string animationName = "stand";
        public string modelRotation = string.Empty;
        public string modelScale = "1|1|1";
        public string modelPosition = string.Empty;

        private static LJUIDataStory handler = null;

        /// <summary>
        /// Returns the cached instance, but replaces it once its IsDispose flag is set. Callers
        /// after disposal therefore get a fresh object with every field back at its default.
        /// </summary>
        public static LJUIDataStory Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataStory();
                }
                return handler;
            }
        }

    }
}
