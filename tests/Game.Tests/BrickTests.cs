/*
 * Builds a row of four bricks in front of a perspective camera, taps the screen centre to mark the
 * middle brick, then presses E to set it off. It checks that only the tapped brick turns red, and
 * that the blast disables it and pushes its close neighbours outward while the distant brick stays
 * still.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BrickTests
    {
        /// <summary>
        /// Gives each brick the renderer, collider and rigidbody the Brick component works with.
        /// All bricks sit on the x axis, so their spacing alone decides which are near the blast.
        /// </summary>
        static Brick Brick(float x)
        {
            var go = new GameObject("Brick");
            go.transform.position = new Vector3(x, 0f, 0f);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>();
            return go.AddComponent<Brick>();
        }

        [Fact]
        public void ATapMarksABrickAsABombAndEBlowsTheWallApart()
        {
            Engine.Reset();
            var cam = new GameObject("Main Camera").AddComponent<Camera>();
            cam.orthographic = false;
            cam.transform.position = new Vector3(0f, 0f, -10f);
            new GameObject("Input").AddComponent<InputManager>();
            var left = Brick(-1.1f);
            var bomb = Brick(0f);
            var right = Brick(1.1f);
            var far = Brick(8f);
            Screen.width = 1080;
            Screen.height = 1920;

            // A tap is a press frame followed by a release frame. The point 540,960 is the centre
            // of the 1080 by 1920 screen, and the camera at z -10 looks straight through it to the
            // brick at x 0.
            Input.SetPointer(true, new Vector2(540f, 960f));
            Engine.Step();
            Input.SetPointer(false, new Vector2(540f, 960f));
            Engine.Step();
            Assert.True(bomb.bomb);
            Assert.Equal(Color.red, bomb.GetComponent<Renderer>().material.color);
            Assert.False(left.bomb || right.bomb);

            Input.SetKey(KeyCode.E, true);
            Engine.Step();
            Input.SetKey(KeyCode.E, false);
            Assert.False(bomb.gameObject.activeSelf);
            Assert.True(left.gameObject.activeSelf);
            // The neighbours 1.1 away are pushed outward in opposite directions, each faster than
            // 1, while the brick at x 8 gets no push at all.
            Assert.True(left.GetComponent<Rigidbody>().velocity.x < -1f);
            Assert.True(right.GetComponent<Rigidbody>().velocity.x > 1f);
            Assert.Equal(0f, far.GetComponent<Rigidbody>().velocity.x);
        }
    }
}
