using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// Runs the scripted timeline of a tutorial (virtual) battle. The timeline text, from the
    /// game master table, lists "scene|time" or "scene|time|skill" entries separated by ';': scene
    /// trigger scene fires time seconds after StartBattle, and when a skill is named, not before
    /// an enemy has used that skill (AddVirtualData). Each trigger calls what SetTriggerSceneID
    /// registered for its scene.
    /// </summary>
    public class LJVirtualGuideTimeManager : MonoBehaviour
    {
        private class Trigger
        {
            public int SceneId;
            public float Time;
            public int SkillId;
        }

        public static LJVirtualGuideTimeManager Instance { get; private set; }

        private Dictionary<int, Action> sceneHandlers = new Dictionary<int, Action>();
        private List<Trigger> triggers = new List<Trigger>();
        private List<int> usedSkills = new List<int>();
        private float battleTime;
        private bool running;

        private void Awake()
        {
            Instance = this;
            Init();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Clears the timeline and the used skills; registered handlers stay.
        /// </summary>
        public void Init()
        {
            Instance = this;
            triggers.Clear();
            usedSkills.Clear();
            battleTime = 0f;
            running = false;
        }

        public void SetTriggerSceneID(int sceneId, Action handler)
        {
            sceneHandlers[sceneId] = handler;
        }

        /// <summary>
        /// Starts the clock of timeline.
        /// </summary>
        public void StartBattle(string timeline)
        {
            triggers.Clear();
            usedSkills.Clear();
            battleTime = 0f;
            running = true;
            if (string.IsNullOrEmpty(timeline))
            {
                return;
            }
            string[] entries = timeline.Split(';');
            for (int i = 0; i < entries.Length; i++)
            {
                string[] parts = entries[i].Split('|');
                if (parts.Length < 2 || parts[0].Length == 0)
                {
                    continue;
                }
                Trigger trigger = new Trigger();
                trigger.SceneId = int.Parse(parts[0]);
                trigger.Time = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                trigger.SkillId = parts.Length > 2 && parts[2].Length > 0 ? int.Parse(parts[2]) : 0;
                triggers.Add(trigger);
            }
        }

        /// <summary>
        /// An enemy used skill skillId.
        /// </summary>
        public void AddVirtualData(int skillId)
        {
            usedSkills.Add(skillId);
        }

        private void Update()
        {
            if (!running)
            {
                return;
            }
            battleTime += Time.deltaTime;
            for (int i = 0; i < triggers.Count; i++)
            {
                Trigger trigger = triggers[i];
                if (battleTime < trigger.Time || (trigger.SkillId > 0 && !usedSkills.Contains(trigger.SkillId)))
                {
                    continue;
                }
                triggers.RemoveAt(i);
                i--;
                Action handler;
                if (sceneHandlers.TryGetValue(trigger.SceneId, out handler) && handler != null)
                {
                    handler();
                }
            }
        }
    }
}
