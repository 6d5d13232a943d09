/*
 * Exercises the game's file update and its tools inside the engine host. FileServer serves a
 * temporary folder over HTTP on loopback and records each requested path; Publish writes files
 * there together with the update list that the game reads. Each test instance points
 * ResourceCenter's game-file and update-info paths at its own temporary folder. Open resets the
 * host, registers the scene table, loads a scene and creates a Player whose Execute runs script
 * lines through Do. Update drives GameManager's check against a FileServer until the file version
 * is reported checked. Dispose resets the host and restores Application.dataPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using SpeedRunning.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests.Tools
{
    // A static file server on 127.0.0.1 over a folder; it records the paths asked for.
    sealed class FileServer : IDisposable
    {
        /// <summary>
        /// Closing the listener in Dispose makes GetContext throw, which ends the Serve thread.
        /// </summary>
        readonly HttpListener m_listener = new HttpListener();
        public readonly string Root = Temp();
        /// <summary>
        /// Holds request paths in arrival order without the leading slash. Serve adds to it from
        /// its own thread while Publish clears it, so both lock the list.
        /// </summary>
        public readonly List<string> Asked = new List<string>();
        public readonly string Url;

        public FileServer()
        {
            // Binding to port 0 lets the OS pick a free port. The probe is stopped so that
            // HttpListener can take the same port in the prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            m_listener.Prefixes.Add(Url);
            m_listener.Start();
            // The thread is a background thread, so a listener that is still running does not keep
            // the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext c;
                // Any failure of GetContext, including the one caused by Close, ends the loop.
                try { c = m_listener.GetContext(); } catch { return; }
                // For example, a request for "/Json/B.json" is recorded and resolved as
                // "Json/B.json", which is the form the tests compare against Asked.
                var path = Uri.UnescapeDataString(c.Request.Url.AbsolutePath).TrimStart('/');
                lock (Asked) Asked.Add(path);
                var file = Path.Combine(Root, path);
                // A missing file gets a 404 with no body; the failed-download test relies on this
                // by deleting a file that is still listed.
                var body = File.Exists(file) ? File.ReadAllBytes(file) : null;
                c.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }

        // Puts the files on the server and lists them in xml/update_info.xml (RelatedPath → content).
        public void Publish(params KeyValuePair<string, string>[] files)
        {
            // Each entry is written under Root and listed with its lowercased name without
            // extension, its RelatedPath as given, the MD5 hex of the written bytes, and its
            // length. For example, "/Json/Extra.json" is listed as Name "extra".
            var xml = "<?xml version=\"1.0\"?><ArrayOfFileInfoData>";
            foreach (var f in files)
            {
                // The leading slash is trimmed so Path.Combine treats the key as relative to Root
                // rather than as a rooted path.
                var local = Path.Combine(Root, f.Key.TrimStart('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                File.WriteAllText(local, f.Value);
                xml += "<FileInfoData><Name>" + Path.GetFileNameWithoutExtension(f.Key).ToLower() + "</Name><RelatedPath>" + f.Key + "</RelatedPath><MD5>" +
                    Convert.ToHexString(MD5.HashData(File.ReadAllBytes(local))) + "</MD5><Size>" + f.Value.Length + "</Size><FileState>Common</FileState></FileInfoData>";
            }
            Directory.CreateDirectory(Path.Combine(Root, "xml"));
            File.WriteAllText(Path.Combine(Root, "xml/update_info.xml"), xml + "</ArrayOfFileInfoData>");
            // Clearing the list here means Asked holds only the requests of the update that
            // follows this Publish.
            lock (Asked) Asked.Clear();
        }

        public static string Temp()
        {
            var d = Path.Combine(Path.GetTempPath(), "tools-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        public void Dispose() { m_listener.Close(); }
    }

    [Collection("Engine")]
    public class ToolsTests : IDisposable
    {
        /// <summary>
        /// Read once when the class loads, so Dispose can restore dataPath after the level editor
        /// test redirects it.
        /// </summary>
        static readonly string s_Repo = Application.dataPath;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own data folder.
        /// </summary>
        readonly string m_data = FileServer.Temp();
        readonly StringWriter m_out = new StringWriter();
        readonly List<string> m_log = new List<string>();
        Player m_player;

        public ToolsTests()
        {
            EngineHost.Reset();
            // Downloaded files and the stored update list land in this test's folder, which the
            // assertions read back.
            ResourceCenter.LocalGameFilePath = Path.Combine(m_data, "GameFile");
            ResourceCenter.LocalUpdateInfoPath = Path.Combine(m_data, "update_info.xml");
        }

        public void Dispose()
        {
            EngineHost.Reset();
            EngineHost.Paced = false;
            Application.dataPath = s_Repo;
        }

        // Loads a scene of the Player's scene table, as the Player does with its first scene.
        void Open(string scene, PlayerOptions options = null)
        {
            // Resetting here lets a test call Open twice, as the level editor test does, and start
            // each scene from a clean host.
            EngineHost.Reset();
            PlayerPrefs.Folder = m_data;
            // Entries start with the LogType, so a check for the "Exception" prefix matches logged
            // exceptions.
            Application.logMessageReceived += (m, s, t) => m_log.Add(t + " " + m + " " + s);
            SceneTable.Register(options ?? new PlayerOptions { FileServer = "http://127.0.0.1:1/" });
            SceneManager.LoadScene(scene);
            // This Player uses default options only to execute script lines; the scene table
            // already holds the options that matter.
            m_player = new Player(new PlayerOptions(), m_out);
            // Running 0.1 s lets the loaded scene start before any command is executed.
            EngineHost.Run(0.1f);
        }

        void Do(params string[] lines)
        {
            foreach (var l in lines) m_player.Execute(l);
        }

        /// <summary>
        /// Matches exact names, so instantiated copies are counted under their "(Clone)" name.
        /// </summary>
        static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

        // The file update: the server's "file version too old" starts the update; changed files come down under the game path,
        // UIManager shows the count and progress, and GameManager goes on.
        void Update(FileServer server, Action each = null)
        {
            Open(SceneTable.FirstScene, new PlayerOptions { FileServer = server.Url });
            // Paced is on only while the update runs and is turned off again before the caller
            // asserts.
            EngineHost.Paced = true;
            UnitySingleton<GameManager>.Instance.StartCheckUpdate(2);
            // The each callback runs on every poll before the check, which lets a test sample the
            // loading UI during the download. The assertion fails if the check does not finish
            // within the 20 s limit.
            Assert.True(EngineHost.RunUntil(() => { if (each != null) each(); return UnitySingleton<GameManager>.Instance.IsFileVersionChecked; }, 20f));
            EngineHost.Paced = false;
        }

        [Fact]
        public void FileUpdate_DownloadsTheListedFiles_ShowsProgress_AndGoesOn()
        {
            using (var server = new FileServer())
            {
                server.Publish(new KeyValuePair<string, string>("/Json/Extra.json", "[1]"), new KeyValuePair<string, string>("/Bundles/level.unity3d", "bundle"));
                var counts = new HashSet<string>(); float progress = 0f;
                Update(server, () =>
                {
                    var ui = UnitySingleton<UIManager>.Instance.LoadingProgress;
                    // The panel is sampled only while it is active, and the highest bar value seen
                    // is kept.
                    if (ui.gameObject.activeSelf) { counts.Add(ui.FileCountLabel.text); progress = Math.Max(progress, ui.ProgressBar.value); }
                });
                Assert.Equal("[1]", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/Extra.json")));
                Assert.Equal("bundle", File.ReadAllText(Path.Combine(m_data, "GameFile/Bundles/level.unity3d")));
                // "2" is the count of the two published files.
                Assert.Contains("2", counts);
                Assert.Equal(1f, progress);
                Assert.True(UnitySingleton<GameManager>.Instance.IsFileUpdateFinished);
                Assert.False(ResourceCenter.IsUpdating);
            }
        }

        [Fact]
        public void FileUpdate_SkipsUnchangedFiles()
        {
            using (var server = new FileServer())
            {
                server.Publish(new KeyValuePair<string, string>("/Json/A.json", "a"), new KeyValuePair<string, string>("/Json/B.json", "b"));
                Update(server);
                server.Publish(new KeyValuePair<string, string>("/Json/A.json", "a"), new KeyValuePair<string, string>("/Json/B.json", "b2"));
                Update(server);
                // The second Publish cleared the first run's requests. A's MD5 matches the copy
                // already downloaded, so only the list and B are fetched.
                Assert.Equal(new[] { "xml/update_info.xml", "Json/B.json" }, server.Asked);
                Assert.Equal("b2", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/B.json")));
            }
        }

        [Fact]
        public void FileUpdate_AFailedDownloadKeepsTheOldFileAndGoesOn()
        {
            using (var server = new FileServer())
            {
                server.Publish(new KeyValuePair<string, string>("/Json/A.json", "a"), new KeyValuePair<string, string>("/Json/B.json", "b"));
                Update(server);
                server.Publish(new KeyValuePair<string, string>("/Json/A.json", "a2"), new KeyValuePair<string, string>("/Json/B.json", "b2"));
                // B stays listed with its new MD5, but its request now gets a 404.
                File.Delete(Path.Combine(server.Root, "Json/B.json"));
                Update(server);
                Assert.Equal("a2", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/A.json")));
                Assert.Equal("b", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/B.json")));
                Assert.True(UnitySingleton<GameManager>.Instance.IsFileUpdateFinished);
            }
        }

        [Fact]
        public void FileUpdate_FinishesWhenAPendingNameOfAnInterruptedRunIsNoLongerListed()
        {
            using (var server = new FileServer())
            {
                server.Publish(new KeyValuePair<string, string>("/Json/A.json", "a"));
                PlayerPrefs.Folder = m_data;
                // Simulates a pending list left by an interrupted run, naming a file that the
                // published list lacks. The update must still finish and fetch A.
                PlayerPrefs.SetString(ResourceUpdater.UPDATE_FILE_LIST_KEY, "gone\n");
                PlayerPrefs.Save();
                Update(server);
                Assert.Equal("a", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/A.json")));
            }
        }

        [Fact]
        public void FileUpdate_RefusesAPathOutsideTheGameFolder()
        {
            using (var server = new FileServer())
            {
                // The game folder is m_data/GameFile, so "../Escape.txt" would resolve to
                // m_data/Escape.txt; the log must report the refusal while In.json still arrives.
                server.Publish(new KeyValuePair<string, string>("/../Escape.txt", "x"), new KeyValuePair<string, string>("/Json/In.json", "in"));
                Update(server);
                Assert.False(File.Exists(Path.Combine(m_data, "Escape.txt")));
                Assert.Equal("in", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/In.json")));
                Assert.Contains(m_log, l => l.Contains("outside game folder"));
            }
        }

        // The file update from the start: a server's newer file version answers the login with the update dialog; its OK runs the update
        // and stores the version, and the next login goes through.
        [Fact]
        public void Login_WithAnOlderFileVersion_UpdatesThenLogsIn()
        {
            // The 2 passed here is the value later expected under "fver" once the update has run.
            var game = new GameServer.Server(0, null, 2);
            game.Start();
            try
            {
                using (var files = new FileServer())
                {
                    files.Publish(new KeyValuePair<string, string>("/Json/Extra.json", "[1]"));
                    Open(SceneTable.FirstScene, new PlayerOptions { GamePort = game.Port, FileServer = files.Url });
                    EngineHost.Paced = true;
                    // The YesNo dialog's button starts the update that the login answer asked for.
                    Do("wait 2", "click GuestLoginButton", "wait 1", "click YesNo/YesOnlyButton");
                    Assert.True(EngineHost.RunUntil(() => UnitySingleton<GameManager>.Instance.IsFileVersionChecked, 10f));
                    Assert.Equal(2, PlayerPrefs.GetInt("fver"));
                    Assert.Equal("[1]", File.ReadAllText(Path.Combine(m_data, "GameFile/Json/Extra.json")));
                    // The second login must succeed now that the stored version has changed.
                    Do("click GuestLoginButton");
                    Assert.True(EngineHost.RunUntil(() => !string.IsNullOrEmpty(GameManager.Instance.PlayerGUID), 10f));
                }
            }
            finally { game.Stop(); }
        }

        // The level editor: place, replace and remove on the grid, set a moving obstacle, run the test role, save, load back.
        [Fact]
        public void LevelEditor_PlacesSavesAndLoadsALevel()
        {
            var resources = Path.Combine(s_Repo, "002_Assets", "Resources");
            // With dataPath redirected, saves go to m_data/LevelDesgin, and the linked Resources
            // folder keeps the repository's prefabs loadable.
            Application.dataPath = m_data;
            Directory.CreateSymbolicLink(Path.Combine(m_data, "Resources"), resources);
            Directory.CreateDirectory(Path.Combine(m_data, "LevelDesgin"));
            Open("leveleditor");
            Do("click Auto Generate Floor", "wait 0.1");
            // Auto generation puts 32 floor pieces on the foreground layer; the reload later
            // expects the same 32.
            Assert.Equal(32, GameObject.Find("ForegroundLayer").transform.childCount);

            var role = GameObject.Find("TestRole").GetComponent<TestRole>();
            Assert.Equal(0f, role.transform.position.y);
            // The role is simulated and enabled, pushed right for 1 s and then released, which
            // moves it into the asserted range and leaves a drawn path.
            Do("set TestRole simulated true", "set EditorCamera IsTestRoleEnable true", "axis Horizontal 1", "wait 1", "axis Horizontal 0");
            Assert.InRange(role.transform.position.x, 2f, 8f);
            Assert.InRange(role.transform.position.y, -2.4f, -2.1f);
            Assert.NotEmpty(role.DrawPoints);
            // The camera follows the role 3 units ahead, compared to 3 decimals.
            Assert.Equal(role.transform.position.x + 3f, GameObject.Find("EditorCamera").transform.position.x, 3);
            Do("key Space", "wait 0.2");
            Assert.True(role.transform.position.y > -1.5f);
            Do("set EditorCamera IsTestRoleEnable false");

            var camera = GameObject.Find("EditorCamera").transform.position;
            // One obstacle goes at camera.x - 2 and two Mouse0 presses go at camera.x + 0.5, yet
            // only two clones must exist afterwards.
            Do("set EditorCamera CurrentPrefab LevelEditor/MovingObstacle", "set EditorCamera CurrentLayer Obstacles",
                "point " + (camera.x - 2f) + " 0.5", "key Mouse0", "point " + (camera.x + 0.5f) + " 0.5", "key Mouse0", "key Mouse0");
            Assert.Equal(2, Count("MovingObstacle(Clone)"));
            // The right click removes the obstacle at camera.x - 2. The values 2, 0 and 1.44 are
            // then read back after loading as movingSpeed, startY and endY.
            Do("point " + (camera.x - 2f) + " 0.5", "key Mouse1", "wait 0.1", "call MovingObstacle(Clone) SaveVMOInfo 2 0 1.44");
            Assert.Equal(1, Count("MovingObstacle(Clone)"));
            Do("click Save", "wait 0.1");

            var saved = File.ReadAllText(Path.Combine(m_data, "LevelDesgin", "test1.txt"));
            Assert.Contains("LevelEditor/MovingObstacle", saved);
            // Reopening the scene clears the placed objects, so Load must rebuild them from the
            // saved file.
            Open("leveleditor");
            Do("click Load", "wait 0.1");
            Assert.Equal(32, Count("Floor(Clone)"));
            var vmo = Object.FindObjectsOfType<VerticalMovingObstacle>().Single();
            Assert.Equal(new[] { 2f, 0f, 1.44f }, new[] { vmo.movingSpeed, vmo.startY, vmo.endY });
        }

        // The crash tester's buttons make objects and arrays; the debug manager shows a thrown exception until closed.
        [Fact]
        public void CrashTest_CreatesObjects()
        {
            Open("crashtest");
            Do("click Create GameObject: 1000", "wait 0.1");
            Assert.NotNull(GameObject.Find("1000"));
            Do("click Create 4MB Array", "wait 0.1");
            // GUI.shown collects the text drawn by the tester's GUI; the label text is matched
            // exactly as the scene draws it.
            Assert.Contains("GambObject Amount: 1000", GUI.shown);
            Assert.Contains("Array Amount: 1", GUI.shown);
        }

        [Fact]
        public void DebugTools_ShowTheErrorAndTheTesters()
        {
            Open(SceneTable.FirstScene);
            Do("wait 5", "set DebugManager DebugMode true", "call DebugManager OnEnable", "load debugtools", "wait 0.1");
            // A real throw gives the exception a stack trace that contains this method's name,
            // which the debug view must show.
            try { throw new InvalidOperationException("boom"); }
            catch (Exception e) { Debug.LogException(e); }
            Do("wait 1");
            Assert.Contains(GUI.shown, t => t.Contains("DebugTools_ShowTheErrorAndTheTesters"));
            Do("click Close", "wait 0.1");
            Assert.DoesNotContain("[Close]", GUI.shown);
            Assert.Contains(m_log, l => l.Contains("TriggerEnter"));
        }

        [Fact]
        public void GoldenFinger_SetsTheAccountsValues()
        {
            var server = new GameServer.Server(0);
            server.Start();
            try
            {
                Open(SceneTable.FirstScene, new PlayerOptions { GamePort = server.Port });
                EngineHost.Paced = true;
                Do("wait 2", "click GuestLoginButton");
                // If the login times out, the failure message carries the first 40 log lines.
                Assert.True(EngineHost.RunUntil(() => !string.IsNullOrEmpty(GameManager.Instance.PlayerGUID), 10f), string.Join("\n", m_log.Take(40)));
                Do("load goldenfinger", "wait 0.1", "type ApInput 2", "click SetAp", "type GoldCoinInput 12345", "click SetGoldCoin");
                Assert.True(EngineHost.RunUntil(() => GameManager.Instance.Money == 12345, 10f));
                Assert.Equal(2, GameManager.Instance.Ap);    // the next request keeps it: the next point's time was set with it
            }
            finally { server.Stop(); }
        }

        // The tester's runner (the game runner's values, a character, offline): runs, jumps once to the game's height, slides; set runs OnValidate.
        [Fact]
        public void PlayerControlTester_RunsJumpsSlidesAndSprints()
        {
            Open(SceneTable.FirstScene);
            Do("wait 5", "load playercontroltester", "wait 1");
            var player = GameObject.Find("Player").transform;
            var control = player.GetComponent<PlayerControl>();
            float x = player.position.x, y = player.position.y, top = y;
            Assert.True(x > 3f);
            Do("key Mouse0");
            // The predicate always returns false, so the engine runs the full 1.5 s while the
            // highest y is tracked.
            EngineHost.RunUntil(() => { top = Math.Max(top, player.position.y); return false; }, 1.5f);
            Assert.InRange(top - y, 2f, 3f);
            // After the jump the runner is back at its starting height, to one decimal.
            Assert.Equal(y, player.position.y, 1);
            Do("hold Mouse1", "wait 0.1");
            // Sliding must swap the stand collider for the slide collider.
            Assert.True(control.SlideCollider.enabled && !control.StandCollider.enabled);
            Do("release Mouse1", "set Player Sprint true", "wait 0.1");
            // A set Sprint must raise the speed above the character's run speed.
            Assert.True(control.Speed > control.Attribute.CurrentCharacter.RunSpeed);
            Assert.DoesNotContain(m_log, l => l.StartsWith("Exception"));
        }
    }
}
