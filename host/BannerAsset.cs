using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The in-house banner: its own orthographic camera over a 3-unit-high portrait view, set
        /// apart from the level, and its parts on layer 31. The top-left point spans the screen, so the
        /// small banner is placed in fractions of it: the portrait iPhone entry puts it along the bottom.
        /// </summary>
        static GameObject ValvitixBannerAsset()
        {
            var root = Node("ValvitixBannerPrefab", null, 1000f, 0f, 0f);
            var banner = Add<ValvitixBanner>(root);
            banner.actDeviceType = ValvitixBanner.DeviceType.IPHONE3GS;
            banner.ValvitixCamera = Add<Camera>(root);
            banner.landscapeOrientation = false;
            var screen = new Vector3(3f * Screen.width / Screen.height, 3f, 1f);
            banner.ValvitixScreen = Add<MeshRenderer>(BannerPart("Screen", root.transform, new Vector3(0f, 0f, 11f), screen)).gameObject;
            banner.ValvitixFullScreenBanner = Add<MeshRenderer>(BannerPart("FullScreenBanner", root.transform, new Vector3(0f, 0f, 10f), screen)).gameObject;
            banner.TopLeftPoint = BannerPart("TopLeftPoint", root.transform, new Vector3(-screen.x / 2f, 1.5f, 10f), screen);
            banner.ValvitixSmallBannerTopLeftPoint = BannerPart("SmallBannerTopLeftPoint", banner.TopLeftPoint.transform, Vector3.zero, Vector3.one);
            Add<BoxCollider>(banner.ValvitixSmallBannerTopLeftPoint).center = new Vector3(0.5f, -0.5f, 0f);
            banner.ValvitixSmallBanner = Add<MeshRenderer>(BannerPart("SmallBanner", banner.ValvitixSmallBannerTopLeftPoint.transform, new Vector3(0.5f, -0.5f, 0f), Vector3.one)).gameObject;
            for (int i = 1; i <= ValvitixBanner.maxBanners; i++) Engine.RegisterPrefab(ValvitixBanner.BANNER_PREFIX + i, new Texture2D(320, 50) { name = ValvitixBanner.BANNER_PREFIX + i });
            return root;
        }

        static GameObject BannerPart(string name, Transform parent, Vector3 position, Vector3 scale)
        {
            var part = Node(name, parent, position.x, position.y, position.z);
            part.transform.localScale = scale;
            part.layer = 31;
            return part;
        }
    }
}
