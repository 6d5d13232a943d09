/*
 * Checks that AudioController keeps its BGM clips as a stack on one AudioSource. Title, room and
 * game are pushed in turn, and each StopBGM of the playing clip resumes the one pushed before it.
 */
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
    // The BGM stack of AudioController on the engine stand-in.
    [Collection("Engine")]
    public class AudioTests : System.IDisposable
    {
        public AudioTests() { EngineHost.Reset(); }
        public void Dispose() { EngineHost.Reset(); }

        [Fact]
        public void StoppingTheBGMResumesTheTrackBeforeItAndKeepsTheOlderOnes()
        {
            var go = new GameObject("AudioController");
            var source = go.AddComponent<AudioSource>();
            go.AddComponent<AudioController>();
            var title = Resources.Load<AudioClip>("Sound/Music_Title");
            var room = Resources.Load<AudioClip>("Sound/sr_room");
            var game = Resources.Load<AudioClip>("Sound/Music_Game");

            AudioController.PlayBGM(title);
            AudioController.PlayBGM(room);
            AudioController.PlayBGM(game);
            AudioController.StopBGM(game, false);
            Assert.Same(room, source.clip);
            Assert.True(source.isPlaying);

            // Stopping room next brings back title, so popping game left the older entries in
            // place.
            AudioController.StopBGM(room, false);
            Assert.Same(title, source.clip);
            Assert.True(source.isPlaying);
        }
    }
}
