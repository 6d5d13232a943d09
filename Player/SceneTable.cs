using System;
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
            SceneManager.Register("loginscreen", () => new GameObject("LoginScreenControl", typeof(LoginScreenControl)));
            SceneManager.Register("startscreen", () => new GameObject("StartScreenControl", typeof(StartScreenControl)));
            SceneManager.Register("releaseresource", () => new GameObject("ReleaseResourceControl", typeof(ReleaseResourceControl)));
            SceneManager.Register("commonui", () => Prefab("UI/CommonUI"));
            SceneManager.Register("lobbyui", () => Prefab("UI/LobbyUI"));
            SceneManager.Register("levelui", () => Prefab("UI/LevelUI"));
            foreach (var tool in new[] { "LevelEditor", "CrashTest", "DebugTools", "GoldenFinger" })
                SceneManager.Register(tool.ToLower(), () => ToolCommands.Buttons(Prefab("Scenes/" + tool)));
            // The tester's runner gets the first character and board (tables loaded), as a level gives the game's runner the player's: Awake leaves none.
            SceneManager.Register("playercontroltester", () =>
            {
                DataTableManager.Instance.ReloadAllData();
                Prefab("Scenes/PlayerControlTester").GetComponentInChildren<PlayerControl>().Attribute = new PlayerAttribute(new Character(1, 1), new Skateboard(1, 1), new Treasure[0]);
            });
            foreach (var level in LevelScenes())
            {
                string name = level;
                SceneManager.Register(level.ToLower(), () => Level(name));
            }
            ProjectSettings();
        }

        // The project's layer table and collision matrix: runners pass through each other.
        static void ProjectSettings()
        {
            foreach (var layer in new[] { "Floor", "PlatformUp", "PlatformMid", "Characters", "Enemy", "Projectile", "CharactersOnUpPlatform", "CharactersOnMidPlatform" })
                LayerMask.NameToLayer(layer);
            foreach (var a in new[] { "Characters", "CharactersOnUpPlatform", "CharactersOnMidPlatform" })
                foreach (var b in new[] { "Characters", "CharactersOnUpPlatform", "CharactersOnMidPlatform" })
                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(a), LayerMask.NameToLayer(b));
        }

        // A level part: its pick-ups from CollectableJson/<scene name>; the first part of a run holds the main camera.
        static GameObject Level(string name)
        {
            if (name == "Difficulty_Starting_point" || name == "Guide00") Prefab("Levels/MainCamera");
            var go = Prefab("Levels/LevelDesign");
            go.name = name;
            go.GetComponentInChildren<CollectableRoot>(true).JsonName = name;
            if (name.StartsWith("Guide"))
            {
                Prefab("Levels/" + name).transform.SetParent(go.transform.Find("ObstaclesLayer"), false);
                go.GetComponentInChildren<Goal>(true).IsFinalGoal = name == "Guide02";
            }
            return go;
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
        // Both roots are inactive in their files, so the addresses are set before anything wakes, as a scene load does.
        static void GameStart(PlayerOptions o)
        {
            var gm = Prefab("Scenes/GameManager");
            gm.GetComponent<GameManager>().FileServerUrl = o.FileServer;
            var treenet = gm.GetComponentInChildren<TreenetService>(true);
            treenet.Address = o.GameHost;
            treenet.Port = o.GamePort;
            var lobby = gm.GetComponentInChildren<MultiplayerManager>(true);
            lobby.LobbyServerIP = o.LobbyHost;
            lobby.LobbyServerPort = o.LobbyPort;
            Object.Instantiate(Resources.Load<GameObject>("UI/SharedMsgUI"), gm.transform).name = "SharedMsgUI";
            var ui = Prefab("Scenes/UIManager");
            gm.GetComponentInChildren<BackgroundManager>(true).BlackFader = ui.GetComponent<UIManager>().BlackFader;
            gm.SetActive(true);
            ui.SetActive(true);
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
    }
}
