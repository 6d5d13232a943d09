/*
 * Checks three things: the command object the factory makes for each button purpose, that opening
 * one main-page tab hides the others, and that the titled message dialog shows its texts, runs its
 * callback on click and closes. Each test builds its own objects on a freshly reset engine.
 */
using System;
using Assets.Scripts.Button_Commands;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    // Button purposes, the commands they make and the titled dialog.
    [Collection("Engine")]
    public class ButtonTests : IDisposable
    {
        public ButtonTests()
        {
            EngineHost.Reset();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        /// <summary>
        /// The child is parented with worldPositionStays false, so it keeps its local transform
        /// under the parent, and the added component is returned for wiring.
        /// </summary>
        static T Add<T>(GameObject parent, string name) where T : Component
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            return g.AddComponent<T>();
        }

        /// <summary>
        /// Each button gets a child UILabel, the shape in which every dialog button is built here.
        /// </summary>
        static UIButton Button(GameObject parent)
        {
            var button = Add<UIButton>(parent, "Button");
            Add<UILabel>(button.gameObject, "Label");
            return button;
        }

        [Fact]
        public void PurposesTheScreensSetMakeTheirCommands()
        {
            // The purpose name and the command type differ here: LevelUpPet must still produce
            // CheckLevelUpSkateboardCmd.
            Assert.IsType<CheckLevelUpSkateboardCmd>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.LevelUpPet));
            Assert.IsType<EmptyClickCmd>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.Empty));
            Assert.IsType<OpenMailBoxUI>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.OpenMailBox));
        }

        [Fact]
        public void MainPageTabsShowOnePageAtATime()
        {
            var root = new GameObject("UI");
            var container = root.AddComponent<CommonUIContainer>();
            container.RankUI = new GameObject("Rank");
            container.MailBoxUI = new GameObject("MailBox");
            container.GameSettingsUI = new GameObject("Settings");
            container.GlobalRankingUI = new GameObject("GlobalRank");
            // The command reaches the pages only through the UIManager's CommonUIContainer, so the
            // container is assigned before any command runs.
            root.AddComponent<UIManager>().CommonUIContainer = container;

            // Opening the mailbox must also deactivate every other page in the container, not just
            // show its own.
            ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.OpenMailBox).Do();
            Assert.True(container.MailBoxUI.activeSelf);
            Assert.False(container.RankUI.activeSelf);
            Assert.False(container.GameSettingsUI.activeSelf);
            Assert.False(container.GlobalRankingUI.activeSelf);
        }

        [Fact]
        public void TitledDialogRunsItsCallbackAndCloses()
        {
            var root = new GameObject("Msg");
            // The root stays inactive until the dialog and all its labels and buttons are
            // assigned, and Step then lets a frame pass so start-up code has run before ShowMsg.
            root.SetActive(false);
            var dialog = Add<YesNoWithTitleUI>(root, "YesNoWithTitle");
            dialog.TitleLabel = Add<UILabel>(dialog.gameObject, "Title");
            dialog.TextLabel = Add<UILabel>(dialog.gameObject, "Text");
            dialog.YesOnlyButton = Button(dialog.gameObject);
            dialog.YesButton = Button(dialog.gameObject);
            dialog.NoButton = Button(dialog.gameObject);
            root.AddComponent<SharedMsgUI>().YesNoWithTitleGameObject = dialog.gameObject;
            root.SetActive(true);
            EngineHost.Step();

            int yes = 0;
            // With a single button caption the dialog uses YesOnlyButton, so the Yes/No pair stays
            // hidden.
            SharedMsgUI.Instance.ShowMsg("Leave", "Leave the race?", "Yes", () => yes++);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("Leave", dialog.TitleLabel.text);
            Assert.Equal("Leave the race?", dialog.TextLabel.text);
            Assert.False(dialog.YesButton.gameObject.activeSelf);

            // One click runs the callback exactly once, then hides the dialog and clears
            // IsShowing.
            UICamera.Click(dialog.YesOnlyButton.gameObject);
            Assert.Equal(1, yes);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.False(SharedMsgUI.Instance.IsShowing);
        }
    }
}
