/*
 * Lists the languages named in the game master table's ShowLanguageName. A row's index is its
 * language value, and it is compared with LJLanguageSetting's saved value to mark the current row.
 * Each row's button carries its index as a string in userData, which OnLanguageClick parses back.
 * A new choice is saved locally, sent as OPChangeLanguage to the player data, and followed by a
 * resource reload, closing the Language and Setting panels, and a relogin. The close button hides
 * the panel through a UI hide message, not through LJUIUtils.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 语言选择. A row a language of the game master table's ShowLanguageName, the saved one
    /// (LJLanguageSetting) marked. Touching another row saves it, tells the server and logs in
    /// again, as PDtPlayer's language dialog does, so that every text comes from its table.
    /// </summary>
    public class LJUIPanelLanguage : LJUIPanel
    {
        private LJUIScrollist languageList;
        private LJUIButton closeBtn;

        /// <summary>
        /// Prefix of the row names: row i is found as LanguageItem + i, e.g. "LJUILanguageItem0".
        /// </summary>
        private string LanguageItem = "LJUILanguageItem";

        public LJUIPanelLanguage(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            languageList = FindWidget<LJUIScrollist>("LJUIScrollLanguage");
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            closeBtn.AddMsgHandler(OnCloseClick);
        }

        public override void OnPanelShow()
        {
            LJDtGameMasterTab tab = LJUIUtils.Instance.GetGameMasterTab();
            int saved = LJLanguageSetting.Instance.GetLanguage();
            // The rows are cleared before they are rebuilt, so showing the panel again does not
            // add a second set.
            languageList.ClearItem();
            languageList.CreateItems(tab.ShowLanguageName.Count, LanguageItem);
            for (int i = 0; i < tab.ShowLanguageName.Count; i++)
            {
                languageList.FindWidget<LJUILabel>(LanguageItem + i, "LJUILabelLanguageName").SetTextByKeyWord(tab.ShowLanguageName[i]);
                // Only the row whose index equals the saved language shows its selected image. If
                // no index matches, no row is marked.
                languageList.FindWidget<LJUIImage>(LanguageItem + i, "LJUIImageSelected").Visible = i == saved;
                LJUIButton languageBtn = languageList.FindWidget<LJUIButton>(LanguageItem + i, "LJUIButtonLanguage");
                // The index is stored as text because userData holds a string. OnLanguageClick
                // reads it with int.Parse.
                languageBtn.userData = i.ToString();
                languageBtn.AddMsgHandler(OnLanguageClick);
            }
            // The scroll position and layout are reset after the rows are rebuilt.
            languageList.ResetPosition();
            languageList.RefreshLayout();
        }

        /// <summary>
        /// The saved language changes nothing.
        /// </summary>
        private void OnLanguageClick(object obj)
        {
            int language = int.Parse(((LJUIButton)obj).userData);
            if (language == LJLanguageSetting.Instance.GetLanguage())
            {
                return;
            }
            LJLanguageSetting.Instance.SetLanguage(language);
            LJDtPlayer.OPChangeLanguage op = new LJDtPlayer.OPChangeLanguage();
            op.Language = language;
            // The player data takes its operations as an array, even for one.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { op }));
            // The language resources are reloaded before the relogin, so the screens built after
            // it read the new language.
            LJLanguageSetting.Instance.LoadLanguageRes();
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Language);
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.Setting);
            LJGame.Instance.ReLogin();
        }

        private void OnCloseClick(object obj)
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.Language));
        }

        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            if (languageList != null)
            {
                // The rows are cleared before the reference is dropped.
                languageList.ClearItem();
            }
            languageList = null;
            closeBtn = null;

            base.Destroy();
        }
    }
}
