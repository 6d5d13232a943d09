using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace SpeedRunning.Player
{
    // The scenes the build holds: each name with the root objects the code expects to find there.
    // Names are lower case, as ResourceCenter loads them and SceneManager_OLD.IsLastLoadedScene compares them.
    public static class SceneTable
    {
        public const string FirstScene = "gamestart";

        public static void Register(PlayerOptions o)
        {
            SceneManager.Register(FirstScene, () => GameStart(o));
            SceneManager.Register("loginscreen", () => Activate(Obj("LoginScreenControl", null, typeof(LoginScreenControl))));
            SceneManager.Register("startscreen", () => Activate(Obj("StartScreenControl", null, typeof(StartScreenControl))));
            SceneManager.Register("releaseresource", () => Activate(Obj("ReleaseResourceControl", null, typeof(ReleaseResourceControl))));
            SceneManager.Register("commonui", () => CommonUI(Prefab("UI/CommonUI")));
            SceneManager.Register("lobbyui", () => Prefab("UI/LobbyUI"));
            SceneManager.Register("levelui", () => Prefab("UI/LevelUI"));
            foreach (var tool in new[] { "LevelEditor", "CrashTest", "DebugTools", "PlayerControlTester", "GoldenFinger" })
                SceneManager.Register(tool.ToLower(), () => ToolCommands.Buttons(Prefab("Scenes/" + tool)));
            foreach (var level in LevelScenes())
                SceneManager.Register(level.ToLower(), () => Prefab("Levels/LevelDesign"));
        }

        // The level and tutorial scenes that GameManager and LevelManager name.
        static string[] LevelScenes()
        {
            var names = new System.Collections.Generic.List<string> { "Difficulty_Starting_point", "Difficulty_Starting_desti", "Guide00", "Guide01", "Guide02", "level_difficulty7_6" };
            foreach (var d in new[] { 1, 2, 3, 4, 5, 7 })
                for (int i = 1; i <= 5; i++) names.Add("level_difficulty" + d + "_" + i);
            return names.ToArray();
        }

        // The first scene: GameManager with the managers that live as long as it does, and UIManager.
        static void GameStart(PlayerOptions o)
        {
            var gm = Obj("GameManager", null, typeof(GameManager));
            gm.GetComponent<GameManager>().FileServerUrl = o.FileServer;
            foreach (var t in new[] { typeof(SceneManager_OLD), typeof(ServerRequest), typeof(DebugManager), typeof(FBManager), typeof(LevelManager),
                typeof(TutorialManager), typeof(GameSettingsManager), typeof(CollectablesManager), typeof(EffectManager), typeof(FloorManager) })
                Obj(t.Name, gm.transform, t);
            var treenet = Obj("TreenetService", gm.transform, typeof(TreenetService)).GetComponent<TreenetService>();
            treenet.Address = o.GameHost;
            treenet.Port = o.GamePort;
            var lobby = Obj("MultiplayerManager", gm.transform, typeof(MultiplayerManager)).GetComponent<MultiplayerManager>();
            lobby.LobbyServerIP = o.LobbyHost;
            lobby.LobbyServerPort = o.LobbyPort;
            Obj("AudioController", gm.transform, typeof(AudioSource), typeof(AudioController));
            Object.Instantiate(Resources.Load<GameObject>("UI/SharedMsgUI"), gm.transform).name = "SharedMsgUI";

            var ui = Obj("UIManager", null, typeof(UIManager));
            var fader = Obj("BlackFader", ui.transform, typeof(MeshFilter), typeof(MeshRenderer), typeof(BlackFader)).GetComponent<BlackFader>();
            ui.GetComponent<UIManager>().BlackFader = fader;
            Obj("BackgroundManager", gm.transform, typeof(BackgroundManager)).GetComponent<BackgroundManager>().BlackFader = fader;
            Activate(gm);
            Activate(ui);
        }

        // The references in event lists and arrays, which a prefab file can't name.
        static void CommonUI(GameObject root)
        {
            var login = root.transform.Find("LoginUI").GetComponent<LoginUI>();
            login.GuestLoginButton.onClick.Add(new EventDelegate(login, "GuestLoginOnClick"));
            login.FBLoginButton.onClick.Add(new EventDelegate(login, "FacebookLoginOnClick"));
            var main = root.transform.Find("MainUI").GetComponent<MainUI>();
            typeof(MainUI).GetField("Items", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(main, root.transform.Find("MainUI/Items").GetComponentsInChildren<ItemSelection>(true));
        }

        // A scene's objects kept as a prefab file (the fields are set before Awake, as a scene load does).
        static GameObject Prefab(string path)
        {
            var asset = Resources.Load<GameObject>(path);
            if (asset == null) throw new InvalidOperationException("no prefab file Resources/" + path);
            var go = Object.Instantiate(asset);
            go.name = asset.name;
            return go;
        }

        static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                go.SetActive(true);
            }
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        static GameObject Activate(GameObject root)
        {
            root.SetActive(true);
            return root;
        }
    }
}
