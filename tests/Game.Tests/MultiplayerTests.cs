/*
 * Builds an inactive multiplayer manager with one label template, five names, three flags and two
 * fixed name-to-flag ranges, then loads a level and checks the labels it spawns. The object stays
 * inactive while its fields are filled, so the manager starts only once everything is set. After
 * the load there are six labels, each showing one of the names. The fixed ranges decide the flag
 * for the first four names, and every label stands on the line from platform 0 to platform 3.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MultiplayerTests
    {
        [Fact]
        public void EachLevelLoadShowsRandomPlayersWithTheirFlagsAlongTheLevel()
        {
            using (var play = new Play(toMenu: false))
            {
                var go = new GameObject("Multiplayer");
                go.SetActive(false);
                var label = new GameObject("Label");
                label.transform.SetParent(go.transform, false);
                var template = label.AddComponent<MultiplayerLabel>();
                template.text = new GameObject("Name").AddComponent<TextMesh>();
                template.text.font = new Font();
                template.text.transform.SetParent(label.transform, false);
                template.flagRenderer = new GameObject("Flag").AddComponent<SpriteRenderer>();
                template.flagRenderer.transform.SetParent(label.transform, false);
                template.bgSprite = new GameObject("Bg").transform;
                template.bgSprite.SetParent(label.transform, false);
                var manager = go.AddComponent<MultiplayerManager>();
                var names = new[] { "Anna", "Ola", "Chen", "Li", "Sam" };
                // One name per line; their order gives the name ids that the fixed ranges refer
                // to.
                manager.namesFile = new TextAsset(string.Join("\n", names));
                manager.flagSprites = new[] { new Sprite { name = "PL" }, new Sprite { name = "CN" }, new Sprite { name = "US" } };
                // Names 0 and 1 get flag 0, PL, and names 2 and 3 get flag 1, CN, both ends
                // included. Sam, id 4, has no fixed flag.
                manager.fixedFlagID = new[]
                {
                    new MultiplayerManager.FixedFlagID { fromNameID = 0, toNameID = 1, flagID = 0 },
                    new MultiplayerManager.FixedFlagID { fromNameID = 2, toNameID = 3, flagID = 1 },
                };
                // Six labels from five names, so at least one name appears twice.
                manager.labelsBufferLength = 6;
                go.SetActive(true);
                // Activation alone spawns no labels; they arrive with the level load.
                Assert.Empty(go.GetComponentsInChildren<MultiplayerLabel>());

                play.Do("wait 3");
                var shown = go.GetComponentsInChildren<MultiplayerLabel>();
                Assert.Equal(6, shown.Length);
                var platforms = UnityEngine.Object.FindObjectOfType<ScenePrefabsManager>().levelPlatforms;
                foreach (var l in shown)
                {
                    int id = Array.IndexOf(names, l.text.text);
                    Assert.True(id >= 0);
                    if (id < 4) Assert.Equal(id < 2 ? "PL" : "CN", l.flagRenderer.sprite.name);
                    // Each label is raised 0.2 on z. With that removed, the point lies on the
                    // segment from platform 0 to platform 3, since the two distances add up to the
                    // whole to two decimals.
                    Vector3 a = platforms[0].transform.position, b = platforms[3].transform.position, p = l.transform.position - new Vector3(0f, 0f, 0.2f);
                    Assert.Equal(Vector3.Distance(a, b), Vector3.Distance(a, p) + Vector3.Distance(p, b), 2);
                    // The background sits at -7.7 plus the width of the label's text, to three
                    // decimals.
                    Assert.Equal(-7.7f + MultiplayerLabel.GetWidth(l.text), l.bgSprite.localPosition.x, 3);
                }
            }
        }
    }
}
