/*
 * Runs a portal pair on the engine host's simulated frames. A runner with no gravity moves right
 * at 10 units per second, passes through the entrance at x=5 and must carry on from the exit at
 * (50, 3).
 */
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    // Level objects of the first commit running on the engine stand-in's frames and 2D physics.
    [Collection("Engine")]
    public class PortalTests : System.IDisposable
    {
        /// <summary>
        /// The engine is reset on construction and on Dispose, so each test starts with an empty
        /// world and leaves none behind.
        /// </summary>
        public PortalTests() { EngineHost.Reset(); }
        public void Dispose() { EngineHost.Reset(); }

        static Portal MakePortal(string name, Vector3 at, Portal.ePortalType type)
        {
            var go = new GameObject(name);
            // The object stays inactive while its collider and Portal are added and its type is
            // set, so activation runs the component's start-up with the type already chosen.
            go.SetActive(false);
            go.transform.position = at;
            go.AddComponent<BoxCollider2D>();
            var p = go.AddComponent<Portal>();
            p.PortalType = type;
            go.SetActive(true);
            return p;
        }

        [Fact]
        public void RunnerEnteringTheEntranceComesOutAtTheExit()
        {
            MakePortal("In", new Vector3(5f, 0f, 0f), Portal.ePortalType.Entrance);
            MakePortal("Out", new Vector3(50f, 3f, 0f), Portal.ePortalType.Exit);
            var runner = new GameObject("Runner");
            runner.AddComponent<BoxCollider2D>();
            var body = runner.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.velocity = new Vector2(10f, 0f);

            // 0.6 s at 10 units/s is 6 units of travel, so the runner reaches the entrance at x=5
            // and then travels only a short way on from the exit at x=50.
            EngineHost.Run(0.6f);

            Assert.True(runner.transform.position.x > 50.5f && runner.transform.position.x < 53f, runner.transform.position.ToString());
            Assert.Equal(3f, runner.transform.position.y, 3);
        }
    }
}
