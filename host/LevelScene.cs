/*
 * Builds the level's scene prefab in code. It makes a platform whose children are a parking ring,
 * one kinematic train per rail radius, a barrier, the road in, two trigger zones, fireworks and
 * coin places, all placed in the platform's local space. Placement follows the z axis: cars spawn
 * at -48, pass the aim trigger at -36 and the barrier at -31, and the car organizer sits at 45,
 * while the end marker is at PlatformLength. The root is deactivated before the platform and its
 * parts are added.
 */
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The "Prefabs/ScenePrefab" asset: one platform with its barrier, parking ring, trains on rails
    /// around it, car organizer, aim trigger, particles, spawn point and coin places. Cars come in from
    /// the spawn point at z -48, cross the rails (radii 21, 24, 27) and park on a ring of radius 12.
    /// </summary>
    public static partial class Scenes
    {
        public const float PlatformLength = 200f;
        public const int ParkingSlots = 32;
        public const float ParkingRadius = 12f;
        public static readonly float[] RailRadii = { 21f, 24f, 27f };
        public const int TrainTypes = 4;
        public const int CarsInChain = 14;
        /// <summary>
        /// Slot counts of the parking layouts, from smallest to largest; the largest uses all 32
        /// slots.
        /// </summary>
        static readonly int[] parkingSizes = { 2, 6, 10, 14, 16, 20, 24, 28, 32 };

        static GameObject ScenePrefabAsset()
        {
            var root = Node("ScenePrefab", null);
            var prefab = Add<ScenePrefab>(root);
            prefab.endTrans = Node("End", root.transform, 0f, 0f, PlatformLength).transform;
            root.SetActive(false);

            var platformGo = Node("Platform", root.transform);
            var platform = Add<ParkIt.Platform>(platformGo);
            var t = platformGo.transform;

            platform.parking = ParkingRing(t);
            platform.trains1 = new Train[RailRadii.Length];
            for (int i = 0; i < RailRadii.Length; i++) platform.trains1[i] = TrainOnRail(t, i);

            var szlaban = Node("Szlaban", t, 0f, 0f, -31f);
            // Turned 180 degrees about y, so the barrier faces the opposite way from the platform;
            // its joint is offset 3 units along the barrier's own x and 1 up.
            szlaban.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            platform.szlaban = Add<Szlaban>(szlaban);
            platform.szlaban.joint = Node("Joint", szlaban.transform, 3f, 1f, 0f).transform;
            platform.szlaban.glowRed = Glow("GlowRed", szlaban.transform, false);
            platform.szlaban.glowRedCenter = Glow("GlowRedCenter", szlaban.transform, false);
            platform.szlaban.glowGreen = Glow("GlowGreen", szlaban.transform, true);
            platform.szlaban.glowGreenCenter = Glow("GlowGreenCenter", szlaban.transform, true);
            platform.szlaban.rendRed = Mesh("LightRed", szlaban.transform, Vector3.one);
            platform.szlaban.rendGreen = Mesh("LightGreen", szlaban.transform, Vector3.one);

            platform.carSpawnPoint = Node("CarSpawnPoint", t, 0f, 0f, -48f).transform;
            platform.roadIn = Mesh("RoadIn", t, new Vector3(8f, 0.1f, 30f)).transform;
            platform.roadIn.localPosition = new Vector3(0f, -0.5f, -45f);
            Trigger<StartToAimPlace>("StartToAimPlace", t, new Vector3(0f, 0f, -36f), new Vector3(8f, 4f, 2f));
            platform.carOrganizer = Trigger<CarOrganizer>("CarOrganizer", t, new Vector3(0f, 0f, 45f), new Vector3(10f, 4f, 4f));

            var particles = Node("PlatformParticles", t, 0f, 2f, 0f);
            // Three fireworks at x -6, 0 and 6, four units above their group, which is itself 2
            // units up.
            for (int i = 0; i < 3; i++) Add<ParticleSystem>(Node("Fireworks" + i, particles.transform, -6f + 6f * i, 4f, 0f));
            platform.platformParticles = Add<PlatformParticles>(particles);

            platform.winCoinPlaces = new Transform[3];
            // Coin places at x -3, 0 and 3, half a unit up.
            for (int i = 0; i < 3; i++) platform.winCoinPlaces[i] = Node("WinCoinPlace" + i, t, -3f + 3f * i, 0.5f, 0f).transform;
            return root;
        }

        /// <summary>
        /// Parking's Awake expects: its parent is the circle to scale, and its two children each hold
        /// two groups of slots.
        /// </summary>
        static Parking ParkingRing(Transform platform)
        {
            var circle = Node("ParkingCircle", platform);
            var margin = Node("ParkingMargin", platform);
            var parkingGo = Node("Parking", circle.transform);
            var parking = Add<Parking>(parkingGo);
            parking.parkingMarginToScale = margin.transform;
            int slot = 0;
            for (int half = 0; half < 2; half++)
            {
                var halfGo = Node("Half" + half, parkingGo.transform);
                for (int group = 0; group < 2; group++)
                {
                    var groupGo = Node("Group" + group, halfGo.transform);
                    // Each of the four groups takes ParkingSlots / 4 = 8 consecutive slots, so
                    // slot numbers run 0 to 31 across Half0/Group0, Half0/Group1, Half1/Group0 and
                    // Half1/Group1.
                    for (int i = 0; i < ParkingSlots / 4; i++, slot++)
                    {
                        float angle = 360f * slot / ParkingSlots;
                        var place = Node("Place" + slot, groupGo.transform);
                        // Slots sit 360 / 32 = 11.25 degrees apart: slot 0 lies at (0, 0, 12),
                        // slot 8 at (12, 0, 0) and slot 16 at (0, 0, -12), on the spawn side. Each
                        // place is turned by the same angle, so its forward axis points outward.
                        place.transform.localPosition = Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, 0f, ParkingRadius);
                        place.transform.localRotation = Quaternion.Euler(0f, angle, 0f);
                    }
                }
            }
            parking.parkingTypeOrder = new string[parkingSizes.Length];
            parking.parkingTypeScale = new float[parkingSizes.Length];
            for (int k = 0; k < parkingSizes.Length; k++)
            {
                var order = new string[parkingSizes[k]];
                // Integer maths: the order starts at slot 16 and takes j steps of 32 / size,
                // rounded down. Size 6 gives "16;21;26;0;5;10" and size 2 gives "16;0".
                for (int j = 0; j < order.Length; j++) order[j] = ((ParkingSlots / 2 + j * ParkingSlots / parkingSizes[k]) % ParkingSlots).ToString();
                parking.parkingTypeOrder[k] = string.Join(";", order);
                // Grows linearly from 0.5: size 2 gives 0.53125, size 16 gives 0.75 and size 32
                // gives 1.
                parking.parkingTypeScale[k] = 0.5f + 0.5f * parkingSizes[k] / ParkingSlots;
            }
            return parking;
        }

        /// <summary>
        /// A train turns about the platform's centre; each of its types holds chains A and B of cars
        /// set along the rail, each car a solid collider inside a wider near-miss trigger.
        /// </summary>
        static Train TrainOnRail(Transform platform, int rail)
        {
            var go = Node("Train" + rail, platform);
            var body = Add<Rigidbody>(go);
            // Kinematic and without gravity, so the physics simulation does not move the train;
            // only code that sets its pose does.
            body.isKinematic = true;
            body.useGravity = false;
            float radius = RailRadii[rail];
            // The angle in degrees that spans 3.2 units of arc at this radius, which sets the
            // wagon spacing: about 8.73 degrees on the 21 rail and 6.79 on the 27 rail. This
            // leaves 3-unit-long wagons a small gap at every radius.
            float step = 360f * 3.2f / (2f * Mathf.PI * radius);
            for (int type = 0; type < TrainTypes; type++)
            {
                var typeGo = Node("Type" + type, go.transform);
                for (int chain = 0; chain < 2; chain++)
                {
                    var chainGo = Node(chain == 0 ? "A" : "B", typeGo.transform);
                    for (int i = 0; i < CarsInChain; i++)
                    {
                        // Chain A starts at 90 degrees and chain B at 270, on opposite sides of
                        // the circle, and each runs back by decreasing angle. The 14 wagons of a
                        // chain span 13 steps, about 113 degrees on the 21 rail.
                        float angle = 90f + chain * 180f - i * step;
                        var car = Mesh("Wagon" + i, chainGo.transform, new Vector3(2f, 2f, 3f));
                        car.transform.localPosition = Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, 1f, radius);
                        // Turned 90 degrees past the position angle, so the wagon's length lies
                        // along the rail's tangent.
                        car.transform.localRotation = Quaternion.Euler(0f, angle + 90f, 0f);
                        Add<BoxCollider>(car.gameObject).size = new Vector3(2f, 2f, 3f);
                        var nearMiss = Add<BoxCollider>(car.gameObject);
                        nearMiss.isTrigger = true;
                        // The trigger reaches 2 units beyond the solid box on each side and 0.5
                        // beyond each end, so an object can enter it without hitting the wagon.
                        nearMiss.size = new Vector3(6f, 2f, 4f);
                    }
                }
            }
            // Train is added last, after all types and chains exist under the object.
            return Add<Train>(go);
        }
    }
}
