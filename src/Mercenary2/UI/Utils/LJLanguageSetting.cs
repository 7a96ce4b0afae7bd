using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity.UI;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;

/// <summary>
/// 语言设置: the language the player chose (an index into the game master table's ContrastID,
/// whose entry is the resource of that language's table; -1 while none is saved), the fonts of
/// the language, and the reload of the language table.
/// </summary>
public class LJLanguageSetting
{
    /// <summary>
    /// 语言（ContrastID中的序号）
    /// </summary>
    public enum Language
    {
        Chinese = 0,
        English = 1,
    }

    private const string SaveKey = "Language";

    private static LJLanguageSetting handler = null;

    public static LJLanguageSetting Instance
    {
        get
        {
            if (handler == null)
            {
                handler = new LJLanguageSetting();
            }
            return handler;
        }
    }

    /// <summary>
    /// 已加载的字体（Key为字体资源ID）
    /// </summary>
    private Dictionary<int, LJEntityUIFont> fonts = new Dictionary<int, LJEntityUIFont>();

    private LJLanguageSetting()
    {
    }

    /// <summary>
    /// 保存的语言，未保存时为-1
    /// </summary>
    public int GetLanguage()
    {
        return PlayerPrefs.GetInt(SaveKey, -1);
    }

    public void SetLanguage(int language)
    {
        PlayerPrefs.SetInt(SaveKey, language);
        PlayerPrefs.Save();
    }

    public void SetLanguage(Language language)
    {
        SetLanguage((int)language);
    }

    /// <summary>
    /// 当前语言的显示关键字: the part before the bar of the language's "key|system language"
    /// entry in the game master table's LanguageStr.
    /// </summary>
    public string GetCurLanuageKeyWord()
    {
        LJDtGameMasterTab tab = LJUIUtils.Instance.GetGameMasterTab();
        int language = GetLanguage();
        if (tab == null || tab.LanguageStr == null)
        {
            return string.Empty;
        }
        if (language < 0 || language >= tab.LanguageStr.Count)
        {
            language = tab.DefaultLanguage;
        }
        if (language < 0 || language >= tab.LanguageStr.Count)
        {
            return string.Empty;
        }
        return tab.LanguageStr[language].Split('|')[0];
    }

    /// <summary>
    /// 字体资源ID对应的字体；第一次取时开始加载，加载完成前为null
    /// </summary>
    public Font GetFontLibById(int fontId)
    {
        LJEntityUIFont entity;
        if (!fonts.TryGetValue(fontId, out entity))
        {
            entity = new LJEntityUIFont();
            fonts.Add(fontId, entity);
            entity.Load(fontId, null, true);
        }
        return entity.font;
    }

    /// <summary>
    /// 加载语言资源: drops the fonts of the former language and queries the language table,
    /// which the data layer reads from the resource of the saved language.
    /// </summary>
    public void LoadLanguageRes()
    {
        foreach (LJEntityUIFont entity in fonts.Values)
        {
            entity.Unload();
        }
        fonts.Clear();
        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgLanguage, null, new LJData.QPAll()));
    }
}
