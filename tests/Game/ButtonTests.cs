using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Button_Commands;
using Cynelor.LorviRex.Extensions;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    // Button purposes, the commands they make, the titled dialog and the multiplayer call records.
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

        static T Add<T>(GameObject parent, string name) where T : Component
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            return g.AddComponent<T>();
        }

        static UIButton Button(GameObject parent)
        {
            var button = Add<UIButton>(parent, "Button");
            Add<UILabel>(button.gameObject, "Label");
            return button;
        }

        [Fact]
        public void PurposesTheScreensSetMakeTheirCommands()
        {
            Assert.IsType<CheckLevelUpSkateboardCmd>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.LevelUpPet));
            Assert.IsType<EmptyClickCmd>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.Empty));
            Assert.IsType<OpenMailBoxUI>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.OpenMailBox));
            // without a Facebook login, inviting friends is not open
            Assert.IsType<Constructing>(ButtonCmdFactory.CreateBtnCmd(BtnPurposeType.OpenInviteFriendsUI));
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
            root.AddComponent<UIManager>().CommonUIContainer = container;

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
            SharedMsgUI.Instance.ShowMsg("Leave", "Leave the race?", "Yes", () => yes++);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("Leave", dialog.TitleLabel.text);
            Assert.Equal("Leave the race?", dialog.TextLabel.text);
            Assert.False(dialog.YesButton.gameObject.activeSelf);

            UICamera.Click(dialog.YesOnlyButton.gameObject);
            Assert.Equal(1, yes);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.False(SharedMsgUI.Instance.IsShowing);
        }

        [Fact]
        public void CustomCallListReadsBackWhatTheSenderPacked()
        {
            var manager = new GameObject("Multiplayer").AddComponent<MultiplayerManager>();
            var create = typeof(MultiplayerManager).GetMethod("CreateNCCList", BindingFlags.NonPublic | BindingFlags.Instance);
            var calls = new[] {
                new KeyValuePair<string, object[]>("OnChatTextSubmit", new object[] { "Ann", "3", 2, "hi" }),
                new KeyValuePair<string, object[]>("InitialRoomMessageReceived", new object[0]),
            };
            var data = (ArraySegment<byte>)create.Invoke(manager, new object[] { true, 7, calls });

            var list = NetworkCustomCallList.GetRootAsNetworkCustomCallList(data.ToByteBuffer());
            Assert.Equal(2, list.ItemsLength);
            var chat = list.GetItems(0);
            Assert.Equal(7, chat.CallerId);
            Assert.Equal("OnChatTextSubmit", chat.FunctionName);
            Assert.True(chat.Buffered);
            Assert.Equal(new[] { "Ann", "3", "2", "hi" }, new[] { chat.GetParam(0), chat.GetParam(1), chat.GetParam(2), chat.GetParam(3) });
            Assert.Equal(4, chat.ParamLength);
            Assert.Equal("InitialRoomMessageReceived", list.GetItems(1).FunctionName);
            Assert.Equal(0, list.GetItems(1).ParamLength);
        }
    }
}
