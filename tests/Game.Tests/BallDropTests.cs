/*
 * Builds ball-drop scenes by hand inside a Play made with toMenu false, runs the simulated clock
 * and checks how balls, bubbles, coins, power-ups, obstacles and the goal interact. Box makes a
 * box collider one unit tall of a given width. Ball and PowerUp build their objects inactive and
 * switch them on once fields and children are in place. DebrisPool makes a three-piece debris
 * template held by a pool manager, and Hold keeps Space down for a set time. The chosen positions
 * put each object on a falling ball's path, so the outcomes depend on these heights and on the
 * wait lengths.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The ball-drop mode on the host's scene: balls, bubbles, power-ups, obstacles and the goal placed
    /// in the x-y plane, the game-over debris pool beside them.
    /// </summary>
    public class BallDropTests
    {
        static GameObject Box(string name, float x, float y, float width, bool trigger = false)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, 0f);
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, 1f);
            box.isTrigger = trigger;
            return go;
        }

        static FallingBall Ball(float x, float y)
        {
            var go = new GameObject("Ball");
            // The object stays inactive until startPos and the Trail child with its disabled
            // TrailRenderer exist, so FallingBall starts up with them already in place.
            go.SetActive(false);
            go.transform.position = new Vector3(x, y, 0f);
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            go.AddComponent<CircleCollider2D>();
            var trail = new GameObject("Trail");
            trail.transform.SetParent(go.transform, false);
            trail.AddComponent<TrailRenderer>().enabled = false;
            var ball = go.AddComponent<FallingBall>();
            ball.startPos = go.transform.position;
            go.SetActive(true);
            return ball;
        }

        static GameOverParticle DebrisPool()
        {
            var debris = new GameObject("GameOverParticle");
            debris.SetActive(false);
            for (int i = 0; i < 3; i++)
            {
                var piece = new GameObject("Piece" + i);
                piece.transform.SetParent(debris.transform, false);
                // The pieces sit at local x -1, 0 and 1. The first piece's -1 is what Reset is
                // checked against in the last test.
                piece.transform.localPosition = new Vector3(i - 1f, 0f, 0f);
                piece.AddComponent<SpriteRenderer>();
                piece.AddComponent<Rigidbody2D>();
                piece.AddComponent<FallingBallGameOverParticle>();
            }
            var pool = new GameObject("GameOverParticles");
            // The pool stays inactive while buforLength and the template are assigned.
            // GameOverParticle goes on the template before the pool is switched on.
            pool.SetActive(false);
            var manager = pool.AddComponent<FallingBallGameOverParticleManager>();
            manager.buforLength = 2;
            manager.firstGameObjectObject = debris;
            debris.AddComponent<GameOverParticle>();
            pool.SetActive(true);
            return debris.GetComponent<GameOverParticle>();
        }

        static FallingBallPowerup PowerUp(FallingBallPowerup.Type type, float x, float y)
        {
            var go = Box("PowerUp", x, y, 2f);
            go.SetActive(false);
            new GameObject("Icon").transform.SetParent(go.transform, false);
            var power = go.AddComponent<FallingBallPowerup>();
            power.type = type;
            // A start speed of 0 keeps the power-up in place unless a test sets one, as the last
            // test does with 12.
            power.startSpeed = 0f;
            go.SetActive(true);
            return power;
        }

        static void Hold(float seconds)
        {
            // Space is held for the given simulated time and released afterwards, so callers get a
            // hold of exact length.
            Input.SetKey(KeyCode.Space, true);
            Engine.RunFor(seconds);
            Input.SetKey(KeyCode.Space, false);
        }

        [Fact]
        public void TheBallFallsPopsBubblesTakesCoinsAnObstacleEndsTheRunAndAContinueBringsItBack()
        {
            using (var play = new Play(toMenu: false))
            {
                // From top to bottom on x 0: the ball at 100, a bubble at 96, a coin at 90 and a
                // 10-wide obstacle at 80.
                var ball = Ball(0f, 100f);
                var debris = DebrisPool();
                var bubble = Box("Bubble", 0f, 96f, 1f, true);
                bubble.SetActive(false);
                var look = new GameObject("Look");
                look.transform.SetParent(bubble.transform, false);
                var marked = new GameObject("Marked");
                marked.transform.SetParent(bubble.transform, false);
                var popper = bubble.AddComponent<FallingBallBubble>();
                popper.mainMeshObject = look;
                popper.mainMeshToDisableObject = marked;
                bubble.SetActive(true);
                var coin = Object.Instantiate(CoinsController.Instance.firstCoinObject).GetComponent<Coin>();
                coin.Init(new Vector3(0f, 90f, 0f), 0f, false, 0);
                coin.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
                var obstacle = Box("Obstacle", 0f, 80f, 10f);

                play.Do("wait 3");
                // Three seconds in, the ball is already the current ball, but it is not in play
                // until the tap.
                Assert.False(ball.IsInGame());
                Assert.Same(ball, GameManager.Instance.CurrentActiveBall);
                play.Do("tap 0.5 0.4");
                Assert.True(ball.IsInGame());
                // This is set after the tap, so the rest of the run counts as chunk 1.
                LevelManager.currentLevelChunkID = 1;
                // Holding Space for 1.5 s carries the ball through the bubble. The bubble is
                // switched off and scores one point, shown as "1".
                Hold(1.5f);
                Assert.False(bubble.activeSelf);
                Assert.Equal(1, PointsManager.Instance.points);
                Assert.Equal("1", PointsManager.Instance.pointTxt.text);

                play.Do("wait 0.8");
                // By now the ball has taken the coin and hit the obstacle. The run ends with the
                // continue popup, the ball switched off and the obstacle destroyed.
                Assert.Equal(1, (int)CurrencyManager.Instance.currentCoins);
                Assert.True(GameManager.Instance.gameOver);
                Assert.Equal(BoardManager.Board.continueGamePopup, play.Board);
                Assert.False(ball.gameObject.activeSelf);
                // Comparing with null uses UnityEngine.Object equality, which is true once the
                // object is destroyed.
                Assert.True(obstacle == null);
                Assert.True(debris.gameObject.activeSelf);
                float debrisY = debris.transform.GetChild(0).position.y;
                // The debris appears within 2 units of the obstacle's height and falls more than a
                // unit in the next half second.
                Assert.True(System.Math.Abs(debrisY - 80f) < 2f);
                play.Do("wait 0.5");
                Assert.True(debris.transform.GetChild(0).position.y < debrisY - 1f);
                play.Do("press Continue", "wait 1");
                Assert.True(GameManager.Instance.IsAnyBallInGame());
                // Continue puts the ball back into play below 81, near where it stopped, not at
                // its start height of 100.
                Assert.True(ball.transform.position.y < 81f);
            }
        }

        [Fact]
        public void PowerUpsMakeThreeBallsOrOneBigThatBreaksAnObstacleAndTheGoalWins()
        {
            using (var play = new Play(toMenu: false))
            {
                // The ball at x -5 drops onto the triple power-up at 97. The bigger power-up at x
                // 5 sits above a 4-wide obstacle at 92, and a 30-wide LevelWin trigger spans both
                // at 85.
                var ball = Ball(-5f, 100f);
                DebrisPool();
                var triple = PowerUp(FallingBallPowerup.Type.triple, -5f, 97f);
                var bigger = PowerUp(FallingBallPowerup.Type.bigger, 5f, 97f);
                var obstacle = Box("Obstacle", 5f, 92f, 4f);
                Box("LevelWin", 0f, 85f, 30f, true);

                play.Do("wait 3");
                // The second ball is made after the three-second wait, at x 5 above the bigger
                // power-up.
                var big = Ball(5f, 100f);
                play.Do("tap 0.5 0.4", "wait 0.9");
                // Four balls are counted once the triple power-up is taken, and the big ball is
                // scaled to 1.5.
                Assert.Equal(4, GameManager.Instance.balls.Count);
                Assert.False(triple.gameObject.activeSelf);
                Assert.True(big.bigger);
                Assert.Equal(Vector3.one * 1.5f, big.transform.localScale);

                play.Do("wait 0.5");
                // The big ball breaks the obstacle instead of ending the run, and it loses its
                // bigger state in doing so.
                Assert.False(obstacle.activeSelf);
                Assert.False(big.bigger);
                Assert.False(GameManager.Instance.gameOver);

                play.Do("wait 0.6");
                Assert.True(GameManager.Instance.gameWin);
                Assert.False(GameManager.Instance.IsAnyBallInGame());
                // After the win no ball is in play, and the first ball is back at its start.
                Assert.Equal(new Vector3(-5f, 100f, 0f), ball.transform.position);
            }
        }

        [Fact]
        public void OnTheBonusChunkOnlyTheLastBallInPlayWins()
        {
            using (var play = new Play(toMenu: false))
            {
                var first = Ball(-5f, 100f);
                // This ball is made before the wait, and by the end of the wait it is destroyed.
                var extra = Ball(0f, 100f);
                Box("LevelWin", 0f, 90f, 30f, true);
                play.Do("wait 3");
                Assert.True(extra == null);
                // It starts ten units higher than the first ball, so it is the last to reach the
                // LevelWin trigger at 90.
                var last = Ball(5f, 110f);
                play.Do("tap 0.5 0.4");
                // Chunk 3 is the bonus chunk this test covers. The first ball leaves play without
                // a win, and the win comes 0.5 s later with the last ball.
                LevelManager.currentLevelChunkID = 3;

                play.Do("wait 1.6");
                Assert.False(first.IsInGame());
                Assert.True(last.IsInGame());
                Assert.False(GameManager.Instance.gameWin);
                play.Do("wait 0.5");
                Assert.True(GameManager.Instance.gameWin);
            }
        }

        [Fact]
        public void ObstaclesPowerUpsPathsAndDebrisMoveAsTheirCodeSays()
        {
            using (var play = new Play(toMenu: false))
            {
                // The obstacle at x 10 is mirrored to scale.x -1 and moved left within half a
                // second.
                var obstacle = Box("Obstacle", 10f, 50f, 2f).AddComponent<FallingBallObstacle>();
                var power = PowerUp(FallingBallPowerup.Type.bigger, 10f, 40f);
                // With start speed 12 and version3D on, the power-up is asserted to be past x 0
                // after 0.5 s.
                power.startSpeed = 12f;
                power.version3D = true;
                var mover = new GameObject("Mover").AddComponent<FallingBallMove>();
                mover.moveType = FallingBallMove.MoveType.respawn;
                // The moved transform goes from P0 at the origin toward P1 at y -10 at 10 units a
                // second, so it is at y -5 after 0.5 s.
                mover.transToMove = new[] { new GameObject("Moved").transform };
                mover.moveToPointIndex = new[] { 1 };
                mover.pathPoints = new[] { new GameObject("P0").transform, new GameObject("P1").transform };
                mover.pathPoints[1].position = new Vector3(0f, -10f, 0f);
                mover.speed = 10f;
                var parallax = new GameObject("Parallax").AddComponent<FallingBallParallax>();
                parallax.posY1 = 20f;
                var spin = new GameObject("Spin").AddComponent<FallingBallRotate>();
                spin.rotateVector = new Vector3(0f, 0f, 90f);
                var debris = DebrisPool();
                debris.gameObject.SetActive(true);

                play.Do("wait 0.5");
                Assert.Equal(-1f, obstacle.transform.localScale.x);
                Assert.True(obstacle.transform.position.x < 11.6f);
                Assert.True(power.transform.position.x < 0f);
                Assert.Equal(-5f, mover.transToMove[0].position.y, 1);
                // P0 itself is switched off by then.
                Assert.False(mover.pathPoints[0].gameObject.activeSelf);
                parallax.SetFactor(0.5f);
                // SetFactor(0.5) with posY1 20 gives a local y of 10.
                Assert.Equal(10f, parallax.transform.localPosition.y, 3);
                // 90 degrees a second on z gives 45 degrees after half a second.
                Assert.Equal(45f, spin.transform.eulerAngles.z, 0);
                // The activated debris has already dropped its first piece below y -1.
                Assert.True(debris.transform.GetChild(0).position.y < -1f);

                play.Do("wait 0.7");
                // At 1.2 s the asserted -2 matches reaching P1 at 1 s, then starting again from P0
                // and moving for 0.2 s at 10 units a second.
                Assert.Equal(-2f, mover.transToMove[0].position.y, 0);
                play.Do("wait 6");
                // After six more seconds the first piece is switched off. Reset then puts it back
                // at its built local place of (-1, 0, 0).
                Assert.False(debris.transform.GetChild(0).gameObject.activeSelf);
                debris.Reset();
                Assert.Equal(new Vector3(-1f, 0f, 0f), debris.transform.GetChild(0).localPosition);
            }
        }
    }
}
