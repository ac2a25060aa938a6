/*
 * Drives the SDK's Unity-side helpers one at a time. Each part starts with Engine.Reset, so no
 * object from one part reaches the next, and Run resets once more at the end. Two parts change
 * Screen to 480x320 or 1920x1080 and put it back to 1080x1920, the size TouchObservers relies on
 * for its pixel-to-world mapping. Taps and drags are made by setting the pointer and stepping the
 * engine, and each part prints what it observed.
 */
using System;
using System.Collections;
using System.Linq;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The SDK's in-house banner and its camera, touch observers, UtilPMGUI, fog per camera, shader
/// features and Tapjoy init, each on a fresh scene.
/// </summary>
static class SdkUtilitiesExample
{
    public static void Run()
    {
        Banner();
        BannerCamera();
        TouchObservers();
        Utilities();
        Fog();
        ShaderFeatures();
        Tapjoy();
        Engine.Reset();
    }

    static void Banner()
    {
        Engine.Reset();
        // With the camera's orthographic size of 1 and a 320-pixel height, one unit is 160 pixels,
        // so the 480x320 screen is exactly the 3x2 units the parts are sized to.
        Screen.width = 480;
        Screen.height = 320;
        // Textures are registered under these names. The mainTexture name printed later shows
        // which one ended up on each renderer.
        Engine.RegisterPrefab("FullScreen_1", new Texture2D(480, 320) { name = "FullScreen_1" });
        Engine.RegisterPrefab("Banner_1", new Texture2D(320, 50) { name = "Banner_1" });
        var banner = BuildBanner();
        banner.EndOfFullscreenAdEvent += () => Console.WriteLine("banner: end of fullscreen ad");
        // UpdateSequences reads the three sequence strings, so it must come after they are set.
        banner.moreScreenSeqString = "104";
        banner.mainMenuSeqString = "1";
        banner.backgroundSeqString = "0";
        banner.UpdateSequences();
        // Loops once per character of the three-character string, so SeqAction runs three times
        // and each turn prints that character with the state it left.
        foreach (var code in "104")
        {
            // The logger's DEBUG flag is on only around SeqAction, so its logging shows for that
            // call alone.
            GARRILIA.Utils.BBLogger.DEBUG = true;
            banner.SeqAction(ValvitixBanner.SEQ_TYPE.MORE_SCREEN);
            GARRILIA.Utils.BBLogger.DEBUG = false;
            Console.WriteLine("banner: more-screen code " + code + " -> fullscreen shown " + banner.ValvitixFullScreenBanner.activeSelf
                + " with " + banner.ValvitixFullScreenBanner.GetComponent<Renderer>().material.mainTexture?.name);
        }
        // (432, 288) is 192 and 128 pixels from the screen's centre, that is 1.2 and 0.8 units.
        // This lands on the close button, whose local 0.4, 0.4 under the 3x2 full-screen banner is
        // also 1.2, 0.8.
        Tap(new Vector2(432, 288));
        Console.WriteLine("banner: tapped close -> fullscreen shown " + banner.ValvitixFullScreenBanner.activeSelf);
        banner.ShowSmallBanner();
        var point = banner.ValvitixSmallBannerTopLeftPoint.transform;
        Console.WriteLine("banner: small banner at " + point.position.ToString("F2") + " size " + point.lossyScale.ToString("F2")
            + " with " + banner.ValvitixSmallBanner.GetComponent<Renderer>().material.mainTexture?.name);
        // The tap is at the horizontal centre, 20 pixels above the bottom edge. The print tells
        // whether the small banner is still shown afterwards.
        Tap(new Vector2(240, 20));
        Console.WriteLine("banner: tapped small banner -> shown " + banner.ValvitixSmallBanner.activeInHierarchy);
        // Lights are dimmed for one second and the alpha is read, then raised for two seconds.
        // Both alphas print together.
        banner.LightsOff();
        Engine.RunFor(1f);
        float off = banner.Lights.GetComponent<Renderer>().material.color.a;
        banner.LightsOn();
        Engine.RunFor(2f);
        Console.WriteLine("banner: lights off alpha " + off.ToString("F2") + ", lights on alpha " + banner.Lights.GetComponent<Renderer>().material.color.a.ToString("F2"));
        // The portrait size is restored for the parts that follow.
        Screen.width = 1080;
        Screen.height = 1920;
    }

    /// <summary>
    /// As its scene holds it: built inactive, its fields set, then woken. The camera shows the
    /// 480x320 screen as 3x2 units; banner colliders are on layer 31. The small banner's top-left
    /// point is placed in units of the screen's top-left point, which spans the screen.
    /// </summary>
    static ValvitixBanner BuildBanner()
    {
        var root = new GameObject("ValvitixBanner");
        // AddComponent on an inactive object defers Awake, so the banner cannot wake with any of
        // the fields below still empty.
        root.SetActive(false);
        var banner = root.AddComponent<ValvitixBanner>();
        banner.ValvitixCamera = root.AddComponent<Camera>();
        banner.ValvitixCamera.orthographicSize = 1;
        // The camera sits at the root looking along +z. The lights at 8 are therefore nearest, the
        // full-screen banner at 10 is in the middle, and the screen at 11 is furthest.
        banner.ValvitixScreen = Part("Screen", root, new Vector3(0, 0, 11), new Vector3(3, 2, 1), false, true);
        banner.Lights = Part("Lights", root, new Vector3(0, 0, 8), new Vector3(3, 2, 1), false, true);
        banner.ValvitixFullScreenBanner = Part("FullScreenBanner", root, new Vector3(0, 0, 10), new Vector3(3, 2, 1), true, true);
        // Parented to the full-screen banner, its local 0.4, 0.4 becomes 1.2, 0.8 units and its
        // size becomes 0.45 by 0.4. Its z of -0.5 sits just in front of the banner, at 9.5.
        banner.ValvitixCloseButton = Part("CloseButton", banner.ValvitixFullScreenBanner, new Vector3(0.4f, 0.4f, -0.5f), new Vector3(0.15f, 0.2f, 1), true, true);
        // The view spans -1.5 to 1.5 across and -1 to 1 up, so -1.5, 1 is its top-left corner.
        banner.TopLeftPoint = Part("TopLeftPoint", root, new Vector3(-1.5f, 1, 10), new Vector3(3, 2, 1), false, false);
        banner.ValvitixSmallBannerTopLeftPoint = Part("SmallBannerTopLeftPoint", banner.TopLeftPoint, Vector3.zero, Vector3.one, true, false);
        // The unit collider is shifted half a unit right and down, so it runs from the point
        // towards the bottom right. Under the 3x2 parent it covers the whole screen while the
        // point stays at the corner.
        banner.ValvitixSmallBannerTopLeftPoint.GetComponent<BoxCollider>().center = new Vector3(0.5f, -0.5f, 0);
        // The small banner is offset by the same half unit, so its renderer and the collider above
        // line up.
        banner.ValvitixSmallBanner = Part("SmallBanner", banner.ValvitixSmallBannerTopLeftPoint, new Vector3(0.5f, -0.5f, 0), Vector3.one, false, true);
        root.SetActive(true);
        return banner;
    }

    /// <summary>
    /// SetParent with false keeps the local values, so position and scale are given in the parent's
    /// space. A button part gets a BoxCollider to be hit and a shown part gets a MeshRenderer.
    /// </summary>
    static GameObject Part(string name, GameObject parent, Vector3 position, Vector3 scale, bool button, bool shown)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent.transform, false);
        part.transform.localPosition = position;
        part.transform.localScale = scale;
        part.layer = 31;
        if (button) part.AddComponent<BoxCollider>();
        if (shown) part.AddComponent<MeshRenderer>();
        return part;
    }

    /// <summary>
    /// Presses and releases at one point, stepping a frame after each, so the press and the release
    /// are seen in separate frames.
    /// </summary>
    static void Tap(Vector2 screen)
    {
        Input.SetPointer(true, screen);
        Engine.Step();
        Input.SetPointer(false, screen);
        Engine.Step();
    }

    static void BannerCamera()
    {
        Engine.Reset();
        var camera = new GameObject("ValvitixCamera").AddComponent<Camera>();
        // ValvitixCameraScript sits on the camera. The printed size, cross-promo scale and icon
        // position are read after the screen turns to 1920x1080 and 0.2 s has run.
        camera.gameObject.AddComponent<ValvitixCameraScript>();
        var crossPromo = new GameObject("CrossPromo").AddComponent<PMCrossPromoObject>();
        var icons = new GameObject("Icons");
        // The icons object stays inactive while its manager's positions are filled and the child
        // icon is added, so when it is activated the manager wakes with both already in place.
        icons.SetActive(false);
        icons.AddComponent<PMInteractiveIconsManager>().iconScreenPositions = new[] { new Vector2(100, 50) };
        var icon = new GameObject("Icon").transform;
        icon.SetParent(icons.transform, false);
        icons.SetActive(true);
        Screen.width = 1920;
        Screen.height = 1080;
        Engine.RunFor(0.2f);
        Console.WriteLine("camera: screen 1920x1080 -> size " + camera.orthographicSize + ", cross-promo " + crossPromo.transform.localScale.ToString("F0")
            + ", icon at " + icon.localPosition.ToString("F0"));
        Screen.width = 1080;
        Screen.height = 1920;
    }

    static void TouchObservers()
    {
        Engine.Reset();
        var eye = new GameObject("GUICamera").AddComponent<DragObserverPMGUI>().GetComponent<Camera>();
        // An orthographic size of half the screen height makes one world unit one pixel. The
        // 1080x1920 screen's centre, 540, 960, then falls on the camera's origin.
        eye.orthographicSize = Screen.height / 2;
        var button = new GameObject("Button");
        button.transform.position = new Vector3(0, 0, 10);
        // The 200-unit box around the origin covers pixels 440 to 640 across and 860 to 1060 up,
        // so both paths below start inside it.
        button.transform.localScale = new Vector3(200, 200, 1);
        button.AddComponent<BoxCollider>();
        var observer = button.AddComponent<ExtendedObserverColliderPMGUI>();
        observer.Tapped = touch => Console.WriteLine("touch: tap at " + touch.worldPosition.ToString("F0"));
        observer.Dragged = touch => Console.WriteLine("touch: drag to " + touch.worldPosition.ToString("F0"));
        // The first path moves 2 by 1 pixels and the second moves 60 pixels in two steps. The
        // handler that prints shows how the observer classes each one.
        Drag(new Vector2(540, 960), new Vector2(542, 961));
        Drag(new Vector2(540, 960), new Vector2(560, 960), new Vector2(600, 960));

        // The gesture is fed by hand. It takes the observer's first touch, flags that touch as
        // part of a multi-touch and sets the count to one before CreateMultiTouch.
        var gesture = new ObserverMultiTouchPMGUI(1);
        gesture.TouchDelegate = multi => Console.WriteLine("touch: multi-touch " + multi.MultiTouchId + (multi.Start ? " begins" : " moves") + " at " + multi.ModifiedTouch.worldPosition.ToString("F0"));
        gesture.Touches[0] = DragObserverPMGUI.Instance.Touches[0];
        gesture.Touches[0].multiTouch = true;
        gesture.TouchCount = 1;
        gesture.CreateMultiTouch();
        gesture.BeginMultiTouch(0);
        gesture.MultiTouch(0);
        // A further MultiTouch call follows EndMultiTouch, and Running and the touch's flag are
        // printed to show the state the end left.
        gesture.EndMultiTouch();
        gesture.MultiTouch(0);
        Console.WriteLine("touch: multi-touch ended, running " + gesture.Running + ", touch in it " + gesture.Touches[0].multiTouch);
    }

    /// <summary>
    /// Each point is pressed in its own frame, then the pointer is released at the last point. The
    /// path needs at least one point, since the release reads the last one.
    /// </summary>
    static void Drag(params Vector2[] path)
    {
        foreach (var p in path)
        {
            Input.SetPointer(true, p);
            Engine.Step();
        }
        Input.SetPointer(false, path[path.Length - 1]);
        Engine.Step();
    }

    static void Utilities()
    {
        Engine.Reset();
        // The x range and first normal of the plane from PrepareMesh(10, 4) are printed. The copy
        // is recoloured red, and its triangle count is its index count over 3.
        var plane = UtilPMGUI.PrepareMesh(10, 4);
        var copy = UtilPMGUI.CreateMeshCopy(plane);
        UtilPMGUI.SetMeshColors(copy, Color.red);
        Console.WriteLine("util: " + plane.name + " x " + plane.vertices.Min(v => v.x) + ".." + plane.vertices.Max(v => v.x) + ", normal " + plane.normals[0]
            + "; copy has " + copy.triangles.Length / 3 + " triangles, colour " + copy.colors[3]);
        var serial = UtilPMGUI.ColorToString(new Color(0.25f, 0.5f, 0.75f));
        // A colour goes to a string and back, and the bad text x prints whatever ColorFromString
        // falls back to.
        Console.WriteLine("util: colour to string and back " + UtilPMGUI.ColorFromString(serial) + ", from bad text " + UtilPMGUI.ColorFromString("x"));
        var group = new GameObject("Group");
        // Two parts at x -3 and 5 each get a renderer and a collider. The group itself has no
        // BoxCollider, so GetComponentInChildren finds the first part's collider and copies it
        // onto Target.
        foreach (var x in new[] { -3f, 5f })
        {
            var part = new GameObject("Part", typeof(MeshRenderer), typeof(BoxCollider));
            part.transform.SetParent(group.transform, false);
            part.transform.localPosition = new Vector3(x, 1, 0);
        }
        var target = new GameObject("Target");
        UtilPMGUI.CopyColliderToObject(group.GetComponentInChildren<BoxCollider>(), target);
        Console.WriteLine("util: bounds of group " + UtilPMGUI.CalculateObjectBounds(group) + ", copied collider " + target.GetComponent<BoxCollider>().size);
        var texture = new Texture2D(4, 1);
        // A four-pixel ramp with red 0, 1/3, 2/3 and 1 is resized to two pixels. The two printed
        // reds show how ResizeTexture samples it.
        for (int i = 0; i < 4; i++) texture.SetPixel(i, 0, new Color(i / 3f, 0, 0));
        var small = UtilPMGUI.ResizeTexture(texture, 2, 1);
        Console.WriteLine("util: 4px red ramp resized to 2px: " + small.GetPixel(0, 0).r.ToString("F2") + ", " + small.GetPixel(1, 0).r.ToString("F2"));
        UtilPMGUI.SwitchAutorotationState(false);
        Console.WriteLine("util: autorotation off -> " + Screen.orientation + ", portrait allowed " + Screen.autorotateToPortrait);
        // A coroutine needs a MonoBehaviour to run on. RunFor(1f) then gives it time for both
        // waits.
        var runner = new GameObject("Runner").AddComponent<WaitRunner>();
        runner.StartCoroutine(runner.Waits());
        Engine.RunFor(1f);
        Console.WriteLine("util: unique ids " + UtilPMGUI.CreateUniqueId() + ", " + UtilPMGUI.CreateUniqueId() + "; ms since 1970 " + UtilPMGUI.TimeStamp());
    }

    class WaitRunner : MonoBehaviour
    {
        /// <summary>
        /// Counts the frames WaitForFrames(3) takes. It then stops game time with timeScale 0, so
        /// the half-second real-time wait can only end on unscaled time. timeScale is set back to 1
        /// before the coroutine ends.
        /// </summary>
        public IEnumerator Waits()
        {
            int frame = Time.frameCount;
            yield return UtilPMGUI.WaitForFrames(3);
            Console.WriteLine("util: waited " + (Time.frameCount - frame) + " frames");
            Time.timeScale = 0f;
            float start = Time.realtimeSinceStartup;
            yield return UtilPMGUI.WaitForSecondsRealTime(0.5f);
            Console.WriteLine("util: paused game waited " + (Time.realtimeSinceStartup - start).ToString("F2") + " s real time");
            Time.timeScale = 1f;
        }
    }

    static void Fog()
    {
        Engine.Reset();
        // Fog is on globally. FogProbe prints it from OnPreRender while the camera renders, and
        // the next line prints it again after Render returns.
        RenderSettings.fog = true;
        var camera = new GameObject("UICamera").AddComponent<DisableFogPerCamera>().GetComponent<Camera>();
        camera.gameObject.AddComponent<FogProbe>();
        camera.Render();
        Console.WriteLine("fog: after the camera rendered " + RenderSettings.fog);
    }

    class FogProbe : MonoBehaviour
    {
        /// <summary>
        /// Unity calls OnPreRender on a camera's object just before that camera renders.
        /// </summary>
        void OnPreRender() { Console.WriteLine("fog: while the camera renders " + RenderSettings.fog); }
    }

    static void ShaderFeatures()
    {
        Engine.Reset();
        var material = new Material(Shader.Find("CustomMobile/Universal"));
        // The mask, blend mode, lighting mode, colour and textures are all set before
        // UpdateMaterialInstance reads the material.
        material.SetFloat("_FeatureMask", 15);
        material.SetFloat("_BlendMode", (float)UniversalShaderUtility.BlendMode.Fade);
        material.SetFloat("_LightMode", (float)UniversalShaderUtility.LightingMode.BlinnPhong);
        material.SetColor("_Color", Color.red);
        foreach (var slot in new[] { "_MainTex", "_BumpMap", "_Cube" }) material.SetTexture(slot, new Texture2D(1, 1));
        // MaxCurrentLod is printed against this limit of 300.
        material.SetFloat("_LodLimit", 300);
        var features = UniversalShaderUtility.FeatureManager;
        features.UpdateMaterialInstance(material);
        // SetAllKeywords comes after the material is read. The print lists only the keywords from
        // the list that the material then has enabled, with its render queue and RenderType tag.
        features.SetAllKeywords();
        var keywords = new[] { "LIGHTING_BLINNPHONG", "USE_COLOR", "USE_TEXTURE", "USE_BUMPMAP", "USE_REFLECTIONS", "_ALPHABLEND_ON" };
        Console.WriteLine("shader: lod " + features.MaxCurrentLod + " over limit 300; keywords on: " + string.Join(" ", keywords.Where(material.IsKeywordEnabled))
            + "; queue " + material.renderQueue + ", " + material.GetTag("RenderType", false));
    }

    static void Tapjoy()
    {
        Engine.Reset();
        // A scene named Level is registered so LoadSceneAsync can load it additively. Its root is
        // a new LevelRoot object.
        Engine.RegisterScene("Level", () => new GameObject("LevelRoot"));
        // TapjoyUnityInit is in place before the scene loads and unloads, so both of those happen
        // while it exists.
        new GameObject("Tapjoy").AddComponent<TapjoyUnityInit>();
        SceneManager.LoadSceneAsync("Level", LoadSceneMode.Additive);
        // One second runs for the load and 0.1 s for the unload. Only then are the binding flag,
        // scene events, active scene and scene count printed.
        Engine.RunFor(1f);
        SceneManager.UnloadSceneAsync("Level");
        Engine.RunFor(0.1f);
        Console.WriteLine("tapjoy: binding installed " + ApiBindingAndroid.Installed + ", scene events: " + string.Join(", ", UnityDependency.SceneEvents)
            + "; active " + UnityDependency.GetActiveScene().name + ", " + UnityDependency.sceneCount() + " scene(s)");
    }
}
