using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts over a fighter or the screen (damage numbers, key words): each text added rises
/// and stays for its time, then fades out over fadeTime and is removed. Nothing is drawn here; the
/// texts showing now are in Entries, newest last.
/// </summary>
public class LJHUDText : MonoBehaviour
{
    public class Entry
    {
        public string text;
        public Color color;
        public int fontSize;
        public bool critical;
        /// <summary>
        /// Seconds the text stays before it fades.
        /// </summary>
        public float stay;
        /// <summary>
        /// Seconds since it was added.
        /// </summary>
        public float age;
        /// <summary>
        /// How far it has risen, in interface pixels.
        /// </summary>
        public float offset;
        public float alpha = 1f;
    }

    /// <summary>
    /// Seconds a text takes to fade after its stay.
    /// </summary>
    public float fadeTime = 1f;

    /// <summary>
    /// Interface pixels a text rises over its whole life.
    /// </summary>
    public float riseHeight = 40f;

    /// <summary>
    /// A critical hit's text is drawn this much larger.
    /// </summary>
    public float criticalScale = 1.5f;

    private List<Entry> entries = new List<Entry>();

    public List<Entry> Entries
    {
        get { return entries; }
    }

    public bool isVisible
    {
        get { return entries.Count > 0; }
    }

    public void Add(string text, Color color, float stayDuration, int fontSize, bool critical)
    {
        if (!enabled || string.IsNullOrEmpty(text))
        {
            return;
        }
        Entry entry = new Entry();
        entry.text = text;
        entry.color = color;
        entry.stay = stayDuration;
        entry.critical = critical;
        entry.fontSize = critical ? Mathf.RoundToInt(fontSize * criticalScale) : fontSize;
        entries.Add(entry);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        for (int i = entries.Count - 1; i >= 0; i--)
        {
            Entry entry = entries[i];
            entry.age += dt;
            float life = entry.stay + fadeTime;
            entry.offset = riseHeight * Mathf.Clamp01(entry.age / life);
            entry.alpha = entry.age <= entry.stay ? 1f : 1f - Mathf.Clamp01((entry.age - entry.stay) / fadeTime);
            if (entry.age >= life)
            {
                entries.RemoveAt(i);
            }
        }
    }

    void OnDisable()
    {
        entries.Clear();
    }
}
