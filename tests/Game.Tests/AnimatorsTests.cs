/*
 * Samples UI and camera animations at chosen moments of the simulated clock and checks the values
 * each has reached. These are the loading dots, the tap-to-play fade and hand frames, the shop
 * button pulse and shine, the gradient dimmer over a run and a restart, the camera shake, and
 * time-scale handling for a rotator and a timed destroyer. A last test covers a panel hidden
 * without animation. Each test builds one Play and reads components found in the scene or made on
 * the spot, so the asserted values rest on the wait lengths between Do steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AnimatorsTests
    {
        [Fact]
        public void MenuShopAndLoadingTextsPulseCycleAndShine()
        {
            using (var play = new Play(toMenu: false))
            {
                var loading = Object.FindObjectOfType<LoadingTxtAnim>().GetComponent<Text>();
                var seen = new HashSet<string>();
                // Eight samples 0.25 s apart cover two seconds. The set comparison ignores order
                // and repeats, so it only asks that every dot count shows up at least once and
                // that nothing else does.
                for (int i = 0; i < 8; i++) { play.Do("wait 0.25"); seen.Add(loading.text); }
                Assert.Equal(new HashSet<string> { "LOADING", "LOADING.", "LOADING..", "LOADING..." }, seen);

                play.Do("wait 1");
                var tap = Object.FindObjectOfType<TapToPlayAnim>().GetComponent<Text>();
                var hand = Object.FindObjectOfType<HandAnim>();
                float alpha = tap.color.a;
                bool frame0 = hand.frame0[0].enabled;
                // The two hand frames start in opposite states, and after 0.35 s frame0 has
                // flipped.
                Assert.NotEqual(frame0, hand.frame1[0].enabled);
                play.Do("wait 0.35");
                // The tap text fades, but it stays between a third and full opacity.
                Assert.InRange(tap.color.a, 0.33f, 1f);
                Assert.NotEqual(alpha, tap.color.a);
                Assert.NotEqual(frame0, hand.frame0[0].enabled);

                CurrencyManager.Instance.AddCoin(1000, false);
                play.Do("press Shop", "wait 1.5");
                var buy = Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "BuyRandom").transform;
                var shine = Object.FindObjectOfType<ButtonShine>().transform.GetChild(0);
                // A scale below 1 but above 0.9 means the buy button is mid-pulse. The shine child
                // starts at x 0 and is at 200 another 1.3 s later.
                Assert.InRange(buy.localScale.x, 0.9f, 0.999f);
                Assert.Equal(0f, shine.localPosition.x);
                play.Do("wait 1.3");
                Assert.Equal(200f, shine.localPosition.x);
            }
        }
        [Fact]
        public void TheDimmerFadesWithTheRunAndTheCameraShakesWhenAProjectileSpawns()
        {
            using (var play = new Play(toMenu: false))
            {
                var dimmer = Object.FindObjectOfType<GradientMaskController>().GetComponent<SpriteRenderer>();
                var colors = FallingBallColorManager.Instance.colors[0];
                play.Do("wait 0.1");
                Assert.True(dimmer.enabled);
                // The dimmer takes its top colour from the first entry of
                // FallingBallColorManager's colors, and it starts with a partly transparent
                // bottom.
                Assert.Equal(colors.gradientUp.r, dimmer.material.GetColor("_ColorTop").r);
                Assert.InRange(dimmer.material.GetColor("_ColorBot").a, 0.05f, 0.5f);
                play.Do("wait 3", "tap 0.5 0.4");
                // Three seconds and a tap later, the dimmer is off with a fully transparent top. A
                // restart brings it back for about a second.
                Assert.False(dimmer.enabled);
                Assert.Equal(0f, dimmer.material.GetColor("_ColorTop").a);

                GameManager.Instance.GameOver();
                play.Do("wait 2", "press Restart", "wait 1");
                Assert.True(dimmer.enabled);
                Assert.True(dimmer.material.GetColor("_ColorTop").a > 0f);
                play.Do("wait 1");
                Assert.False(dimmer.enabled);

                var cam = Camera.main.transform;
                // Adding CameraShakeCaller to a fresh object is enough to shake the camera. Within
                // 0.35 s the camera's local position is back at zero.
                new GameObject("Projectile").AddComponent<CameraShakeCaller>();
                play.Do("wait 0.05");
                Assert.NotEqual(Vector3.zero, cam.localPosition);
                play.Do("wait 0.3");
                Assert.Equal(Vector3.zero, cam.localPosition);

                var spinner = new GameObject("Spinner").AddComponent<RotateLocal>();
                spinner.rotateSpeed = new Vector3(0f, 90f, 0f);
                var smoke = new GameObject("Smoke").AddComponent<destroyMe>();
                smoke.deathtimer = 0.5f;
                var projectile = new GameObject("Projectile").AddComponent<CameraShakeProjectile>();
                projectile.CamerShakeAnimator = projectile.gameObject.AddComponent<Animator>();
                // ShakeCamera is checked only through the trigger name it sets on the animator.
                projectile.ShakeCamera();
                Assert.Equal("CameraShakeTrigger", projectile.CamerShakeAnimator.lastTrigger);
                // With time frozen, the spinner still turns 90 degrees in one second at 90 degrees
                // per second, while the 0.5 s smoke timer does not run down. Only after timeScale
                // is back to 1 is the smoke destroyed, within 0.6 s.
                Time.timeScale = 0f;
                play.Do("wait 1");
                Assert.Equal(90f, spinner.transform.localEulerAngles.y, 0);
                // Comparing with null uses UnityEngine.Object equality, which is true once the
                // object is destroyed.
                Assert.False(smoke == null);
                Time.timeScale = 1f;
                play.Do("wait 0.6");
                Assert.True(smoke == null);
            }
        }

        [Fact]
        public void APanelHiddenAtOnceStaysAtItsHiddenPlace()
        {
            using (var play = new Play())
            {
                play.Do("press Shop", "hold 0.8 0.5 0.5 0.2 0.5", "wait 1");
                var panel = ShopManager.Instance.lockedShopScreenRectAnim[0];
                // The flag is set before HideImmediately, so the test covers the hidden place
                // chosen while it is on.
                panel.useOppositeExitDirection = true;
                var shown = panel.transform.localPosition;
                panel.HideImmediately();
                var hidden = panel.transform.localPosition;
                // Two seconds of waiting show that nothing moves the panel from where
                // HideImmediately left it.
                play.Do("wait 2");
                Assert.NotEqual(shown, hidden);
                Assert.Equal(hidden, panel.transform.localPosition);
            }
        }
    }
}
