/*
 * Drives the game in-process through a Player that runs script lines such as click, press and wait
 * against a GameServer, then checks the scene, the server's account and PlayerPrefs. Login or
 * StartRun brings each test to the main screen or to a running runner. Until switches the engine
 * host to unpaced frames while waiting and turns pacing back on afterwards. Level and Runner are
 * read from the GameManager singleton on every access, so they are null between runs. The xUnit
 * Engine collection keeps these tests from running in parallel with each other, since they share
 * static engine state, singletons and PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using SpeedRunning.Formula;
using SpeedRunning.Player;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests.Run
{
    // The race and its result from the start (the Player in-process, against the game server stand-in); then the rules the run rests on.
    [Collection("Engine")]
    public class RunTests
    {
        /// <summary>
        /// Login reads Port only after Start and hands that value to the player as GamePort.
        /// </summary>
        readonly GameServer.Server m_server = new GameServer.Server(0);
        readonly StringWriter m_out = new StringWriter();
        /// <summary>
        /// Set by Login and stays null until then.
        /// </summary>
        Player m_player;

        // Login as a guest with frames on the wall clock (the server answers between them), then frames run unpaced.
        void Login()
        {
            m_server.Start();
            // A new GUID in the prefs path gives each login its own prefs location, so every test
            // logs in as a guest with no saved prefs.
            var options = new PlayerOptions { GamePort = m_server.Port, Script = true, Prefs = Path.Combine(Path.GetTempPath(), "run-" + Guid.NewGuid().ToString("N")) };
            m_player = new Player(options, m_out);
            m_player.Start();
            Play("wait 2", "click GuestLoginButton", "wait 5");
            Assert.NotNull(Player.Find("MainUI/StartButton"));
        }

        void Play(params string[] lines)
        {
            // Lines run one after another, each through Execute, so a "wait" holds back the lines
            // that follow it.
            foreach (var line in lines) m_player.Execute(line);
        }

        // Runs frames unpaced until the condition holds (at most the given seconds of game time).
        void Until(Func<bool> condition, float seconds)
        {
            EngineHost.Paced = false;
            // Returns when the condition holds or after the given seconds of game time, whichever
            // comes first.
            EngineHost.RunUntil(condition, seconds);
            EngineHost.Paced = true;
            // Checked again because RunUntil may have stopped on the time limit; on failure the
            // message carries the player's Show output.
            Assert.True(condition(), "not reached in " + seconds + " s; " + m_player.Show());
        }

        static LevelControl Level { get { return UnitySingleton<GameManager>.Instance.MainLevelControl; } }

        /// <summary>
        /// Null while no level is loaded, so conditions polled during loading fail instead of
        /// throwing.
        /// </summary>
        static PlayerControl Runner { get { return Level == null ? null : Level.MainPlayerControl; } }

        // Start from the main screen until the runner runs.
        void StartRun()
        {
            Login();
            Play("click StartButton", "wait 3");
            // Being on the ground as well as running means the run has really started, not just
            // the countdown.
            Until(() => Runner != null && Runner.IsRunning && Runner.IsGround, 20);
        }

        /// <summary>
        /// Used only after ConfirmButton has shown up, so the LevelCompleteUI labels are in the
        /// scene.
        /// </summary>
        static string Label(string name) { return Player.Find("LevelCompleteUI/" + name).GetComponent<UILabel>().text; }

        [Fact]
        public void ARunFromTheMainScreenReachesTheGoalAndItsResultReachesTheServer()
        {
            Login();
            Play("click StartButton", "wait 2");
            // The countdown object appears first, and the runner must still be standing during it.
            Until(() => Player.Find("321GO(Clone)") != null, 10);
            Assert.False(Runner.IsRunning);
            Until(() => Runner.IsRunning && Runner.IsGround, 5);
            var runner = Runner;
            // The ground height is taken before the jump; the jump must rise more than 1.5 units
            // within 1 s and land within 3 s.
            float ground = runner.transform.position.y;
            Play("click JumpButton");
            Until(() => runner.transform.position.y > ground + 1.5f, 1);
            Until(() => runner.IsGround, 3);
            // A held press swaps the stand collider for the slide collider, and releasing it swaps
            // them back.
            Play("press SlideButton");
            Assert.True(runner.SlideCollider.enabled && !runner.StandCollider.enabled);
            Play("press SlideButton up");
            Assert.True(runner.StandCollider.enabled);
            // Using the skill must clear its ready state at once.
            Until(() => Level.IsPlayerSkillReady(), 15);
            Play("click UseSkillButton");
            Assert.False(Level.IsPlayerSkillReady());

            // The level may take up to 90 s of game time to finish.
            Until(() => Player.Find("LevelCompleteUI/ConfirmButton") != null, 90);
            // A guest login creates exactly one account on the server, so Single finds it.
            var account = m_server.Game.Accounts.Values.Single();
            long coinsBefore = account.GoldCoin;
            uint coins = uint.Parse(Label("CollectedCoins")), exp = uint.Parse(Label("GainedExp"));
            Assert.True(coins > 0);
            Assert.True(uint.Parse(Label("FinalScore")) > 0);
            // With only one runner in the race, it must come first.
            Assert.Equal("1", Label("RankLabel"));
            // A run this short earns more than the level's limit: the limit is what it gets.
            Assert.Equal((uint)new ExpLimitCalculator { CurrentLevel = 1, IsCompleted = true }.Calculate(), exp);

            Play("click ConfirmButton", "wait 2");
            // The coin and exp shown on the result screen must match what the server added to the
            // account. The client's Money must match too.
            Assert.Equal(coinsBefore + coins, account.GoldCoin);
            Assert.Equal(exp, (uint)account.Exp);
            Assert.Equal(account.GoldCoin, (long)UnitySingleton<GameManager>.Instance.Money);
            Assert.Null(Player.Find("LevelCompleteUI/ConfirmButton"));
            // Zero here shows that no result was left cached on the client after confirming.
            Assert.Equal(0, PlayerPrefs.GetInt("player-cachedresult"));
            Assert.False(MultiplayerManager.Instance.OfflineMode);

            // The runner and the level parts went with the run; a second run ends as well and its result reaches the server.
            Assert.Empty(Object.FindObjectsOfType<PlayerControl>());
            // Every level part is gone as well, so the second run builds its own.
            Assert.Empty(Object.FindObjectsOfType<LevelDesign>());
            Play("click StartButton", "wait 2");
            Until(() => Runner != null && Runner.IsRunning, 20);
            // The role prefab, loaded for the first run, comes out of the cache once.
            Assert.Single(Runner.transform.Cast<Transform>(), t => t.name == Runner.PlayerCharacter.HumanTextureName + "(Clone)");
            Until(() => Player.Find("LevelCompleteUI/ConfirmButton") != null, 90);
            coinsBefore = account.GoldCoin;
            coins = uint.Parse(Label("CollectedCoins"));
            Play("click ConfirmButton", "wait 2");
            Assert.Equal(coinsBefore + coins, account.GoldCoin);
            // The second run's exp adds to the first, so the total exceeds the first run's amount.
            Assert.True(account.Exp > exp);
            m_player.Quit();
        }

        [Fact]
        public void TheFirstLoginSkipsTheTutorialAndTheSettingsScreenPlaysItThrough()
        {
            Login();
            // The first login sets the flag. Deleting it lets the test check that playing the
            // tutorial through sets it again.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorial_done"));
            PlayerPrefs.DeleteKey("tutorial_done");

            Play("click OpenGameSettingUI", "wait 1", "click StartTutorial", "wait 3");
            var tutorial = UnitySingleton<TutorialManager>.Instance;
            Assert.True(tutorial.IsInTutorial);
            Until(() => Player.Find("TutorialDialogueUI/DialogueLabel") != null, 40);
            Assert.InRange(Runner.transform.position.x, 46f, 60f);    // the welcome, in the first guide part
            // In order, the welcome dialogue is dismissed by its label, then the jump and slide
            // prompts by their buttons, then a last dialogue.
            foreach (var step in new[] { "DialogueLabel", "JumpButton", "SlideButton", "DialogueLabel" })
            {
                Until(() => Player.Find("TutorialDialogueUI/DialogueLabel") != null, 40);
                // While a dialogue is shown, time is stopped: a 1 s wait must leave the runner's x
                // unchanged.
                Assert.Equal(0f, Time.timeScale);
                float x = Runner.transform.position.x;
                Play("wait 1");
                Assert.Equal(x, Runner.transform.position.x);
                Play("press " + step, "press " + step + " up", "wait 0.2");    // a touch lifted over what it pressed clicks it
                Assert.Null(Player.Find("TutorialDialogueUI/DialogueLabel"));
                Assert.Equal(1f, Time.timeScale);
            }
            // Each guide part once, after the start level.
            Assert.Equal(new[] { "Difficulty_Starting_point", "Guide00", "Guide01", "Guide02" }, Object.FindObjectsOfType<LevelDesign>().OrderBy(d => d.transform.position.x).Select(d => d.name));
            Until(() => !tutorial.IsInTutorial, 40);
            // Finishing the tutorial sets the flag again, and the runner is removed on the way
            // back to the start screen.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorial_done"));
            Until(() => Player.Find("MainUI/StartButton") != null, 20);
            Assert.Empty(Object.FindObjectsOfType<PlayerControl>());

            // Again: past the welcome, at the jump, its skip button leaves it for the start screen.
            Play("click OpenGameSettingUI", "wait 1", "click StartTutorial", "wait 3");
            Until(() => Player.Find("TutorialDialogueUI/DialogueLabel") != null, 40);
            // Dismissing the welcome brings the next dialogue, the jump, where the skip button is
            // clicked.
            Play("click DialogueLabel");
            Until(() => Player.Find("TutorialDialogueUI/DialogueLabel") != null, 40);
            Play("click SkipButton", "wait 1");
            Assert.False(tutorial.IsInTutorial);
            Until(() => Player.Find("MainUI/StartButton") != null, 20);
            Assert.Empty(Object.FindObjectsOfType<PlayerControl>());
            m_player.Quit();
        }

        [Fact]
        public void APickUpIsCreditedOncePerPlayerUntilThePoolHandsItOutAgain()
        {
            StartRun();
            // The coin is taken more than 3 units ahead of the runner, so the run itself does not
            // collect it during the test.
            var coin = Object.FindObjectsOfType<Coin>().First(c => c.transform.position.x > Runner.transform.position.x + 3);
            uint coins = Level.CollectedCoins;
            int count = Runner.GainCoinCount;
            coin.TriggerEffect(Runner);
            // "one" is the credit for a single coin. A second trigger must add nothing and must
            // leave GainCoinCount raised by only one.
            uint one = Level.CollectedCoins - coins;
            Assert.True(one > 0);
            coin.TriggerEffect(Runner);
            Assert.Equal(coins + one, Level.CollectedCoins);
            Assert.Equal(count + 1, Runner.GainCoinCount);
            Assert.All(coin.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

            // Resetting the position, as the pool does, makes the same coin creditable again: the
            // total then reaches coins + 2 * one.
            coin.ResetEffectPosition();
            coin.TriggerEffect(Runner);
            Assert.Equal(coins + 2 * one, Level.CollectedCoins);
            // A special coin made directly in the scene gives at least 100, and only once.
            var special = new GameObject("CoinSpecial").AddComponent<CoinSpecial>();
            coins = Level.CollectedCoins;
            special.TriggerEffect(Runner);
            uint amount = Level.CollectedCoins - coins;
            Assert.True(amount >= 100);
            special.TriggerEffect(Runner);
            Assert.Equal(coins + amount, Level.CollectedCoins);

            // A balloon turns into an orb; the orb charges one pet skill once.
            var orb = Object.FindObjectsOfType<Orb>().First();
            orb.CurrentOrbType = Orb.OrbType.Water;    // a big orb, drawn at random, charges no pet skill
            int orbs = Runner.GainOrbCounts.Sum();
            orb.TriggerEffect(Runner);
            orb.TriggerEffect(Runner);
            // Two triggers of the same orb raise the summed orb counts by exactly one.
            Assert.Equal(orbs + 1, Runner.GainOrbCounts.Sum());

            // A box gives a skill once, which the box button uses.
            var box = Object.FindObjectsOfType<RandomBox>().First(b => b.transform.position.x > Runner.transform.position.x + 3);
            box.TriggerEffect(Runner);
            var skill = Runner.RandomBoxSkill;
            Assert.NotNull(skill);
            box.TriggerEffect(Runner);
            // The second trigger keeps the same skill object, not a newly drawn one.
            Assert.Same(skill, Runner.RandomBoxSkill);
            Until(() => Player.Find("RandomBoxButton") != null && Player.Find("RandomBoxButton").GetComponent<UIButton>().isEnabled, 5);
            Play("click RandomBoxButton");
            // Clicking the enabled box button uses the skill and clears it.
            Assert.Null(Runner.RandomBoxSkill);

            // An energy boost adds its HP once.
            var energy = Object.FindObjectsOfType<Energyboost>().First(b => b.transform.position.x > Runner.transform.position.x + 3);
            // HP starts from a known value so the boost's increase can be seen.
            Runner.HP = 100;
            energy.TriggerEffect(Runner);
            float hp = Runner.HP;
            Assert.True(hp > 100);
            energy.TriggerEffect(Runner);
            Assert.Equal(hp, Runner.HP);

            // A boost speeds the runner up for a while.
            float speed = Runner.Speed;
            Object.FindObjectsOfType<Speedboost>().First(b => b.transform.position.x > Runner.transform.position.x + 3).TriggerEffect(Runner);
            Assert.True(Runner.Speed > speed);
            // The speed must return to exactly its earlier value within 20 s.
            Until(() => Runner.Speed == speed, 20);
            m_player.Quit();
        }

        [Fact]
        public void AnObstacleCostsHPAndHPAtZeroDropsTheRunnerWhoRevives()
        {
            StartRun();
            var runner = Runner;
            // A fresh run starts at full HP.
            Assert.Equal(runner.MaxHP, runner.HP);
            Assert.True(runner.HP > 0);
            // Running into the part's obstacle costs HP.
            Until(() => runner.HP < runner.MaxHP, 15);
            // Setting HP to zero drops the runner at once: dead and not running.
            runner.HP = 0;
            Assert.True(runner.IsDead);
            Assert.False(runner.IsRunning);
            // The runner revives with some HP within 5 s.
            Until(() => !runner.IsDead && runner.IsRunning, 5);
            Assert.True(runner.HP > 0);
            m_player.Quit();
        }

        [Fact]
        public void ATimedBuffHoldsForItsDurationAndThenItsBonusIsGone()
        {
            // The data tables are reloaded before Character and Skateboard are built from ids.
            DataTableManager.Instance.ReloadAllData();
            var character = new Character(1, 1);
            var attribute = new PlayerAttribute(character, new Skateboard(1, 1), null);
            // With no buffs, HP equals the character's Energy.
            Assert.Equal(character.Energy, attribute.HP);

            // A time buff of +50 lasting 2 s: after 1.5 s it still holds. After a further 1 s, 2.5
            // s in total, it is past its 2 s and the bonus is gone.
            attribute.AddBuff(new BuffEffect(null, BuffEffectTypes.AttributeBonus, false, 1, 50, LastingTypes.Time, 2));
            attribute.UpdateBuff(LastingTypes.Time, 1.5f);
            Assert.Equal(character.Energy + 50, attribute.HP);
            attribute.UpdateBuff(LastingTypes.Time, 1f);
            Assert.Equal(character.Energy, attribute.HP);

            // A Forever buff ignores time updates, so after 100 s the +50 remains.
            attribute.AddBuff(new BuffEffect(null, BuffEffectTypes.AttributeBonus, false, 1, 50, LastingTypes.Forever, 0));
            attribute.UpdateBuff(LastingTypes.Time, 100f);
            Assert.Equal(character.Energy + 50, attribute.HP);
        }
    }
}
