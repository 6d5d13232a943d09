/// <summary>
/// Button actions as ICommand classes; each Do reaches the game through singletons such as
/// UIManager, GameManager and ServerRequest. OpenMainPageCmd subclasses show one of four main pages
/// after hiding the other three, and the three treasure box commands set a mode on TreasureBoxUI,
/// then show that UI.
/// </summary>
public class EmptyClickCmd : ICommand
{
    /// <summary>
    /// Does nothing when executed.
    /// </summary>
    public void Do()
    {
    }
}

public class StartRun : ICommand
{
    public void Do()
    {
        UnitySingleton<GameManager>.Instance.EnterRunScene();
    }
}

namespace Assets.Scripts.Button_Commands
{
    /// 功能尚未開放
    public class Constructing : ICommand
    {
        public void Do()
        {
            SharedMsgUI.Instance.ShowMsg("Coming soon!", 2f);
        }
    }

    /// 主畫面的分頁 (排行、信箱、設定、全球排行) 同時只顯示一個
    public class OpenMainPageCmd : ICommand
    {
        /// <summary>
        /// The mutually exclusive pages; a page added here is hidden whenever another one opens.
        /// </summary>
        private static readonly UIType[] Pages = { UIType.RankUI, UIType.MailBox, UIType.GameSettings, UIType.GlobalRankingUI };
        private readonly UIType _page;

        /// <summary>
        /// Protected, so only the subclasses below choose a page.
        /// </summary>
        protected OpenMainPageCmd(UIType page)
        {
            _page = page;
        }

        public void Do()
        {
            // Hiding every other page first leaves only _page visible, even if several were open.
            foreach (UIType page in Pages)
            {
                if (page != _page)
                    UnitySingleton<UIManager>.Instance.HideUI(page);
            }
            UnitySingleton<UIManager>.Instance.ShowUI(_page);
        }
    }

    public class OpenDefaultMainUI : ICommand
    {
        public void Do()
        {
            UnitySingleton<UIManager>.Instance.MainUI.GetComponent<MainUI>().GotoPageOther();
        }
    }

    public class OpenGameSettingsUI : OpenMainPageCmd
    {
        public OpenGameSettingsUI() : base(UIType.GameSettings) { }
    }

    public class OpenMailBoxUI : OpenMainPageCmd
    {
        public OpenMailBoxUI() : base(UIType.MailBox) { }
    }

    public class OpenGlobalRankingUI : OpenMainPageCmd
    {
        public OpenGlobalRankingUI() : base(UIType.GlobalRankingUI) { }
    }

    public class ReceiverAllMail : ICommand
    {
        public void Do()
        {
            UnitySingleton<ServerRequest>.Instance.ReceiveAllMail();
        }
    }

    public class UseCharacterSkill : ICommand
    {
        public void Do()
        {
            LevelControl levelControl = UnitySingleton<GameManager>.Instance.MainLevelControl;
            // Returns quietly when there is no level control or main player.
            if (levelControl == null || levelControl.MainPlayerControl == null)
                return;

            PlayerAttribute attribute = levelControl.MainPlayerControl.Attribute;
            // The skill fires only when ready, so early taps do nothing.
            if (attribute != null && attribute.IsCharaSkillReady())
                attribute.TriggerCharaSkill();
        }
    }

    public class StartTutorial : ICommand
    {
        public void Do()
        {
            UnitySingleton<TutorialManager>.Instance.StartTutorial();
        }
    }

    public class OpenGameNoticeWebView : ICommand
    {
        public void Do()
        {
            UnitySingleton<UIManager>.Instance.OpenWebView(UnitySingleton<GameManager>.Instance.GameNoticeUrl);
        }
    }

    public class OpenGameFAQWebView : ICommand
    {
        public void Do()
        {
            UnitySingleton<UIManager>.Instance.OpenWebView(UnitySingleton<GameManager>.Instance.GameFAQUrl);
        }
    }

    public class HideWebView : ICommand
    {
        public void Do()
        {
            UnitySingleton<UIManager>.Instance.HideWebView();
        }
    }

    /// 隨機配對多人房間
    public class MatchMaking : ICommand
    {
        public void Do()
        {
            MultiplayerManager.Instance.ConnectToHost(string.Empty);
        }
    }

    public class OpenTreasureBox_Manage : ICommand
    {
        public void Do()
        {
            // Only the mode setter differs among the three treasure box commands; it runs before
            // ShowUI.
            UnitySingleton<UIManager>.Instance.TreasureBoxUI.GetComponent<TreasureBoxUI>().SetControlTypeToManage();
            UnitySingleton<UIManager>.Instance.ShowUI(UIType.TreasureBox);
        }
    }

    public class OpenTreasureBox_Select : ICommand
    {
        public void Do()
        {
            UnitySingleton<UIManager>.Instance.TreasureBoxUI.GetComponent<TreasureBoxUI>().SetControlTypeToSelect();
            UnitySingleton<UIManager>.Instance.ShowUI(UIType.TreasureBox);
        }
    }

    public class OpenTreasureBox_Upgrade : ICommand
    {
        public void Do()
        {
            UnitySingleton<UIManager>.Instance.TreasureBoxUI.GetComponent<TreasureBoxUI>().SetControlTypeToUpgradeSelect();
            UnitySingleton<UIManager>.Instance.ShowUI(UIType.TreasureBox);
        }
    }
}
