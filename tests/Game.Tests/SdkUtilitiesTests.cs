/*
 * Exercises plug-in and helper components directly on the engine without booting the game, with
 * each test building only the objects it needs. The constructor and Dispose reset the engine so no
 * objects leak between tests. Dispose also restores the 1080 by 1920 screen because several tests
 * change it. Part builds the object trees, and Press turns a list of screen points into stepped
 * pointer input.
 */
using System;
using System.Collections.Generic;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SdkUtilitiesTests : IDisposable
    {
        public SdkUtilitiesTests() { Engine.Reset(); }

        public void Dispose()
        {
            Screen.width = 1080;
            Screen.height = 1920;
            Engine.Reset();
        }

        /// <summary>
        /// Places a child at the given local position and scale, with an optional BoxCollider so
        /// taps can hit it and an optional MeshRenderer so it can show a texture.
        /// </summary>
        static GameObject Part(string name, GameObject parent, Vector3 position, Vector3 scale, bool collider = false, bool renderer = true)
        {
            var part = new GameObject(name);
            part.transform.SetParent(parent.transform, false);
            part.transform.localPosition = position;
            part.transform.localScale = scale;
            part.layer = 31;
            if (collider) part.AddComponent<BoxCollider>();
            if (renderer) part.AddComponent<MeshRenderer>();
            return part;
        }

        /// <summary>
        /// Steps the engine once per held point, then once more on release at the last point, so a
        /// single point is a tap and several points make a drag along them.
        /// </summary>
        static void Press(params Vector2[] path)
        {
            foreach (var p in path) { Input.SetPointer(true, p); Engine.Step(); }
            Input.SetPointer(false, path[path.Length - 1]);
            Engine.Step();
        }

        [Fact]
        public void BannerShowsItsSequenceAndClosesOnATapOfItsCloseButton()
        {
            // A 480 by 320 screen with orthographic size 1 shows 3 by 2 world units, which is why
            // the screen and full-screen parts are scaled 3 by 2 to fill it.
            Screen.width = 480;
            Screen.height = 320;
            Engine.RegisterPrefab("FullScreen_1", new Texture2D(1, 1) { name = "FullScreen_1" });
            Engine.RegisterPrefab("Banner_1", new Texture2D(1, 1) { name = "Banner_1" });
            var root = new GameObject("ValvitixBanner");
            // Kept inactive while its fields are wired, so the banner's Awake and OnEnable only
            // run once every part is assigned.
            root.SetActive(false);
            var banner = root.AddComponent<ValvitixBanner>();
            banner.ValvitixCamera = root.AddComponent<Camera>();
            banner.ValvitixCamera.orthographicSize = 1;
            banner.ValvitixScreen = Part("Screen", root, new Vector3(0, 0, 11), new Vector3(3, 2, 1));
            banner.ValvitixFullScreenBanner = Part("FullScreen", root, new Vector3(0, 0, 10), new Vector3(3, 2, 1), true);
            banner.ValvitixCloseButton = Part("Close", banner.ValvitixFullScreenBanner, new Vector3(0.4f, 0.4f, -0.5f), new Vector3(0.15f, 0.2f, 1), true, false);
            banner.ValvitixSmallBannerTopLeftPoint = Part("SmallTopLeft", root, Vector3.zero, Vector3.one, true, false);
            banner.ValvitixSmallBanner = Part("Small", banner.ValvitixSmallBannerTopLeftPoint, new Vector3(0.5f, -0.5f, 0), Vector3.one);
            root.SetActive(true);
            int ended = 0;
            banner.EndOfFullscreenAdEvent += () => ended++;
            // Only the main-menu sequence gets a non-zero string, so the main-menu action is the
            // one expected to show the full-screen banner.
            banner.mainMenuSeqString = "10";
            banner.moreScreenSeqString = banner.backgroundSeqString = "0";
            banner.UpdateSequences();

            banner.SeqAction(ValvitixBanner.SEQ_TYPE.MAIN_MENU);
            Assert.True(banner.ValvitixFullScreenBanner.activeInHierarchy);
            Assert.Equal("FullScreen_1", banner.ValvitixFullScreenBanner.GetComponent<Renderer>().material.mainTexture.name);
            // The close button sits at local (0.4, 0.4) inside a part scaled 3 by 2, which puts it
            // at world (1.2, 0.8). Against half-extents of 1.5 and 1, that is pixel ((1.2/1.5 + 1)
            // / 2 × 480, (0.8 + 1) / 2 × 320) = (432, 288).
            Press(new Vector2(432, 288));
            Assert.Equal(1, ended);
            Assert.False(banner.ValvitixFullScreenBanner.activeSelf);

            banner.ShowSmallBanner();
            Assert.True(banner.ValvitixSmallBanner.activeInHierarchy);
            Assert.Equal("Banner_1", banner.ValvitixSmallBanner.GetComponent<Renderer>().material.mainTexture.name);
            banner.HideSmallBanner();
            Assert.False(banner.ValvitixSmallBanner.activeInHierarchy);
        }

        [Fact]
        public void BannerCameraFollowsTheScreenAndTakesCrossPromoAndIconsAlong()
        {
            var camera = new GameObject("ValvitixCamera", typeof(Camera), typeof(ValvitixCameraScript)).GetComponent<Camera>();
            var crossPromo = new GameObject("CrossPromo").AddComponent<PMCrossPromoObject>();
            var icons = new GameObject("Icons");
            // Inactive until the manager's positions and the icon child are in place.
            icons.SetActive(false);
            icons.AddComponent<PMInteractiveIconsManager>().iconScreenPositions = new[] { new Vector2(100, 50) };
            var icon = new GameObject("Icon").transform;
            icon.SetParent(icons.transform, false);
            icons.SetActive(true);
            // The odd sizes make halving fractional. 1081 halved with the remainder dropped gives
            // the expected 540, while the icon at screen (100, 50) ends up relative to the exact
            // centre (960.5, 540.5).
            Screen.width = 1921;
            Screen.height = 1081;
            Engine.RunFor(0.2f);
            Assert.Equal(540f, camera.orthographicSize);
            Assert.Equal(new Vector3(1921, 1081, 1), crossPromo.transform.localScale);
            Assert.Equal(new Vector3(100 - 960.5f, 50 - 540.5f, 0), icon.localPosition);
        }

        [Fact]
        public void TouchWithinTheTapDistanceIsATapAndOneThatMovesIsADrag()
        {
            // Half the screen height as orthographic size makes one world unit one pixel, so the
            // 200-unit button covers 100 pixels around the centre (540, 960).
            new GameObject("GUICamera").AddComponent<DragObserverPMGUI>().GetComponent<Camera>().orthographicSize = Screen.height / 2;
            var button = new GameObject("Button", typeof(BoxCollider));
            button.transform.position = new Vector3(0, 0, 10);
            button.transform.localScale = new Vector3(200, 200, 1);
            var observer = button.AddComponent<ExtendedObserverColliderPMGUI>();
            var heard = new List<string>();
            observer.Tapped = t => heard.Add("tap");
            observer.Dragged = t => heard.Add("drag " + Mathf.RoundToInt(t.worldPosition.x));

            // A 3 by 2 pixel wobble stays a tap, a 60-pixel move is a drag reported at world x 60,
            // and the corner press misses, so exactly two events are heard.
            Press(new Vector2(540, 960), new Vector2(543, 962));
            Press(new Vector2(540, 960), new Vector2(560, 960), new Vector2(600, 960));
            Press(new Vector2(0, 0));
            Assert.Equal(new[] { "tap", "drag 60" }, heard);

            // The gesture borrows the observer's first touch; its delegate fires twice, first
            // starting and then not, and ending clears the touch's multi-touch flag.
            var gesture = new ObserverMultiTouchPMGUI(1) { TouchCount = 1 };
            gesture.Touches[0] = DragObserverPMGUI.Instance.Touches[0];
            gesture.Touches[0].multiTouch = true;
            var starts = new List<bool>();
            gesture.TouchDelegate = g => starts.Add(g.Start);
            gesture.CreateMultiTouch();
            gesture.BeginMultiTouch(0);
            gesture.MultiTouch(0);
            gesture.EndMultiTouch();
            gesture.MultiTouch(0);
            Assert.Equal(new[] { true, false }, starts);
            Assert.False(gesture.Touches[0].multiTouch);
        }

        [Fact]
        public void UtilHelpersWorkOnRealMeshesTexturesAndColours()
        {
            var copy = UtilPMGUI.CreateMeshCopy(UtilPMGUI.PrepareMesh(10, 4));
            UtilPMGUI.SetMeshColors(copy, Color.red);
            Assert.Equal(new Vector3(0.5f, 0.2f, 0), copy.vertices[3]);
            Assert.Equal(new[] { Color.red, Color.red, Color.red, Color.red }, copy.colors);

            // The red levels are 0, 1/3, 2/3 and 1. Pixel 1 of the two-wide copy must read 2/3,
            // source pixel 2's value, not a blend with its neighbour (5/6).
            var ramp = new Texture2D(4, 1);
            for (int i = 0; i < 4; i++) ramp.SetPixel(i, 0, new Color(i / 3f, 0, 0));
            Assert.Equal(2f / 3f, UtilPMGUI.ResizeTexture(ramp, 2, 1).GetPixel(1, 0).r, 4);

            // Red, green and blue survive the string round trip; the 0.1 alpha comes back as the
            // default 1.
            Assert.Equal(new Color(0.25f, 0.5f, 0.75f), UtilPMGUI.ColorFromString(UtilPMGUI.ColorToString(new Color(0.25f, 0.5f, 0.75f, 0.1f))));
            // A loose lower bound: the stamp need only exceed Unix milliseconds minus one day
            // (86,400,000 ms).
            Assert.True(UtilPMGUI.TimeStamp() > (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds - 86400000L);
        }

        [Fact]
        public void UtilGathersEachComponentOfAHierarchyOnce()
        {
            // Three nested objects with one collider each: a count of 3 shows that no component is
            // gathered twice.
            var top = new GameObject("Top", typeof(BoxCollider));
            var middle = new GameObject("Middle", typeof(BoxCollider));
            middle.transform.SetParent(top.transform, false);
            new GameObject("Bottom", typeof(BoxCollider)).transform.SetParent(middle.transform, false);
            Assert.Equal(3, UtilPMGUI.GetComponentsInChildrenRecursively<BoxCollider>(top.transform).Count);
        }

        [Fact]
        public void UtilReadsTheWholeMajorIOSVersion()
        {
            var os = SystemInfo.operatingSystem;
            try
            {
                // 12.4.1 checks that both digits of a two-digit major version are read; 9.3 covers
                // one digit.
                SystemInfo.operatingSystem = "iPhone OS 12.4.1";
                Assert.Equal(12f, UtilPMGUI.GetiOSVersion());
                SystemInfo.operatingSystem = "iOS 9.3";
                Assert.Equal(9f, UtilPMGUI.GetiOSVersion());
            }
            finally
            {
                SystemInfo.operatingSystem = os;
            }
        }

        [Fact]
        public void BannerWithoutSequencesOrWithAnEmptyOneShowsNothing()
        {
            var root = new GameObject("ValvitixBanner");
            root.SetActive(false);
            var banner = root.AddComponent<ValvitixBanner>();
            // No assertions: the test passes if SeqAction throws neither before any sequences are
            // loaded nor after empty ones are.
            banner.SeqAction(ValvitixBanner.SEQ_TYPE.MAIN_MENU);
            banner.mainMenuSeqString = banner.moreScreenSeqString = banner.backgroundSeqString = "";
            banner.UpdateSequences();
            banner.SeqAction(ValvitixBanner.SEQ_TYPE.BACKGROUND);
        }

        /// <summary>
        /// Starts true, so a probe whose OnPreRender never ran still fails the check.
        /// </summary>
        class FogProbe : MonoBehaviour
        {
            public bool fogWhileRendering = true;
            void OnPreRender() { fogWhileRendering = RenderSettings.fog; }
        }

        [Fact]
        public void FogIsOffOnlyWhileItsCameraRenders()
        {
            RenderSettings.fog = true;
            var camera = new GameObject("UICamera", typeof(DisableFogPerCamera), typeof(FogProbe));
            camera.GetComponent<Camera>().Render();
            Assert.False(camera.GetComponent<FogProbe>().fogWhileRendering);
            Assert.True(RenderSettings.fog);
        }

        [Fact]
        public void ShaderDropsTheLeastValuableFeatureToFitItsLodLimit()
        {
            // All three textures and a colour are given, but under a LOD limit of 300 reflections
            // are switched off while the other features stay.
            var material = new Material(Shader.Find("CustomMobile/Universal"));
            material.SetFloat("_FeatureMask", 15);
            material.SetFloat("_BlendMode", (float)UniversalShaderUtility.BlendMode.Fade);
            material.SetFloat("_LightMode", (float)UniversalShaderUtility.LightingMode.BlinnPhong);
            material.SetColor("_Color", Color.red);
            foreach (var slot in new[] { "_MainTex", "_BumpMap", "_Cube" }) material.SetTexture(slot, new Texture2D(1, 1));
            material.SetFloat("_LodLimit", 300);

            UniversalShaderUtility.FeatureManager.UpdateMaterialInstance(material);
            UniversalShaderUtility.FeatureManager.SetAllKeywords();
            foreach (var on in new[] { "LIGHTING_BLINNPHONG", "USE_COLOR", "USE_TEXTURE", "USE_BUMPMAP", "_ALPHABLEND_ON" }) Assert.True(material.IsKeywordEnabled(on), on);
            Assert.False(material.IsKeywordEnabled("USE_REFLECTIONS"));
            // Fade blending puts the material in render queue 3000 with a Transparent render type.
            Assert.Equal(3000, material.renderQueue);
            Assert.Equal("Transparent", material.GetTag("RenderType", false));
        }

        [Fact]
        public void TapjoyInitInstallsTheBindingAndFeedsSceneEvents()
        {
            Engine.RegisterScene("Level", () => new GameObject("LevelRoot"));
            new GameObject("Tapjoy").AddComponent<TapjoyUnityInit>();
            SceneManager.LoadSceneAsync("Level", LoadSceneMode.Additive);
            // The scene is loaded additively, so Main stays active, and the run lets the load
            // finish before the unload so both events are recorded in order.
            Engine.RunFor(1f);
            SceneManager.UnloadSceneAsync("Level");
            Engine.RunFor(0.1f);
            Assert.True(ApiBindingAndroid.Installed);
            Assert.Equal(new[] { "loaded Level", "unloaded Level" }, UnityDependency.SceneEvents);
            Assert.Equal("Main", UnityDependency.GetActiveScene().name);
        }
    }
}
