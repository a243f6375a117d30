/*
 * Tests for visual effect scripts: plant sway, birds, lens flare, heat wave, the wish jar, water
 * ripples and the baby dragon animator. Each test adds components, activates the scene and then
 * advances time with Engine.Step or Engine.Run. The checks look at materials, colours, positions,
 * animator values and fired triggers over time. Several tests sample a value every 0.02 seconds to
 * check its range or its spread.
 */
using System.Collections.Generic;
using System.Linq;
using ProjectR;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;
using Wish;
using Xunit;

namespace Tests
{
    public class EffectTests : SceneTest
    {
        [Fact]
        public void SwayGivesEachRendererItsOwnWholeValues()
        {
            // All 20 renderers share this one material, so its values must stay unchanged if each
            // plant gets its own copy.
            Material shared = new Material(Shader.Find("Sway"));
            MeshRenderer[] renderers = Enumerable.Range(0, 20).Select(i => Add<MeshRenderer>("Plant" + i)).ToArray();
            foreach (MeshRenderer renderer in renderers)
            {
                renderer.sharedMaterial = shared;
                renderer.gameObject.AddComponent<ShaderSwayController>();
            }
            scene.SetActive(true);
            Engine.Step(0.1f);

            // Reading material gives each renderer its own copy, which is why every one differs
            // from the shared material.
            float[] values = renderers.SelectMany(r => new[] { r.material.GetFloat("_SwayAmount"), r.material.GetFloat("_SwaySpeed") }).ToArray();
            Assert.All(renderers, r => Assert.NotSame(shared, r.material));
            // Both values are whole numbers from 0 to 19. More than 5 distinct values among the 40
            // show that they are not all fixed.
            Assert.All(values, v => Assert.True(v == (int)v && v >= 0 && v <= 19));
            Assert.True(values.Distinct().Count() > 5);
            Assert.Equal(0, shared.GetFloat("_SwayAmount"));
        }

        /// <summary>
        /// Places a bird at (5, 1, 0) with a 1-second landing clip. flyAway chooses whether it
        /// leaves instead of staying.
        /// </summary>
        Bird Bird(bool flyAway)
        {
            GameObject gameObject = Make("Bird");
            gameObject.transform.position = new Vector3(5, 1, 0);
            gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Bird"));
            gameObject.AddComponent<Animator>();
            Bird bird = gameObject.AddComponent<Bird>();
            Inspector.Set(bird, "_landAnimation", new AnimationClip { length = 1f });
            Inspector.Set(bird, "_flyAway", flyAway);
            scene.SetActive(true);
            return bird;
        }

        [Fact]
        public void BirdFadesAndMovesInThenLandsAndPecks()
        {
            Bird bird = Bird(false);
            Animator animator = bird.GetComponent<Animator>();
            // On start the bird sits 10 to the left of its spot at z -10, fully transparent, with
            // Animation 3. By 3.1 seconds it has reached its spot, is opaque, shows Animation 0
            // and has fired Land once.
            Assert.Equal((new Vector3(-5, 1, -10), 0f, 3), (bird.transform.position, bird.Renderer.material.GetColor("_Color").a, animator.GetInteger("Animation")));
            Engine.Run(3.1f);
            Assert.Equal((new Vector3(5, 1, 0), 1f, 0), (bird.transform.position, bird.Renderer.material.GetColor("_Color").a, animator.GetInteger("Animation")));
            Assert.Equal(new[] { "Land" }, animator.firedTriggers);

            Engine.Run(30f);
            // A peck every 3 to 5 seconds.
            Assert.InRange(animator.firedTriggers.Count(t => t == "Peck"), 6, 10);
            Assert.True(bird);
        }

        [Fact]
        public void BirdFliesOffFadesOutAndIsDestroyed()
        {
            Bird bird = Bird(true);
            // The material is read before the bird is destroyed, so its colour can still be
            // checked afterwards.
            Material material = bird.Renderer.material;
            Animator animator = bird.GetComponent<Animator>();
            Engine.Run(10f);
            Assert.True(bird);
            Engine.Run(8f);
            Assert.False(bird);
            // The bird ends 10 to the right of its spot at z -10, transparent, with Animation 3.
            Assert.Equal((new Vector3(15, 1, -10), 0f, 3), (bird.transform.position, material.GetColor("_Color").a, animator.GetInteger("Animation")));
        }

        [Fact]
        public void LensFlareDipsAndComesBackWhileActive()
        {
            Image image = Add<Image>("Flare");
            FlickerLensFlare flicker = Add<FlickerLensFlare>("Flicker");
            flicker.LensFlares = new[] { image };
            scene.SetActive(true);
            List<float> alphas = new List<float>();
            // 300 steps of 0.02 seconds cover 6 seconds. Alpha dips to between 0.7 and 0.8 and
            // returns to 1 on more than 4 samples.
            for (int i = 0; i < 300; i++)
            {
                Engine.Step(0.02f);
                alphas.Add(image.color.a);
            }
            Assert.InRange(alphas.Min(), 0.7f, 0.8f);
            Assert.Equal(1f, alphas.Max());
            Assert.True(alphas.Count(a => a == 1f) > 4);

            // After deactivation and a second to settle, alpha stays the same over the next 3
            // seconds.
            flicker.gameObject.SetActive(false);
            Engine.Run(1f);
            float alpha = image.color.a;
            Engine.Run(3f);
            Assert.Equal(alpha, image.color.a);
        }

        [Fact]
        public void HeatWaveDriftsSidewaysWithinTenUnitsAndBack()
        {
            HeatWaveEffect wave = Add<HeatWaveEffect>("HeatWave");
            scene.SetActive(true);
            List<Vector3> positions = new List<Vector3>();
            // 1000 steps cover 20 seconds. x stays within -10 to 10 while y and z stay 0. A spread
            // above 1 in the second half shows the drift continues.
            for (int i = 0; i < 1000; i++)
            {
                Engine.Step(0.02f);
                positions.Add(wave.transform.position);
            }
            Assert.All(positions, p => Assert.True(p.x >= -10 && p.x <= 10 && p.y == 0 && p.z == 0));
            Assert.True(positions.Skip(500).Max(p => p.x) - positions.Skip(500).Min(p => p.x) > 1);
        }

        [Fact]
        public void WishJarShakesEveryIntervalUntilDisabled()
        {
            WishJar jar = Add<WishJar>("WishJar");
            Vector3 start = new Vector3(3, 3, 0);
            jar.transform.position = start;
            scene.SetActive(true);
            // At 0.5 seconds the jar is off its start but within one unit-cube diagonal, about
            // 1.73. It is back at start by 1.5 seconds and shaking again by 2.5 seconds.
            Engine.Run(0.5f);
            Assert.NotEqual(start, jar.transform.position);
            Assert.True((jar.transform.position - start).magnitude <= Vector3.one.magnitude);
            Engine.Run(1f);
            Assert.Equal(start, jar.transform.position);
            Engine.Run(1f);
            Assert.NotEqual(start, jar.transform.position);

            // Once disabled, after a second to settle, the jar stays exactly at its start for the
            // next 3 seconds.
            jar.enabled = false;
            Engine.Run(1f);
            List<Vector3> positions = new List<Vector3>();
            for (int i = 0; i < 150; i++)
            {
                Engine.Step(0.02f);
                positions.Add(jar.transform.position);
            }
            Assert.All(positions, p => Assert.Equal(start, p));
        }

        [Fact]
        public void RipplesFollowThePlayersGraphicsWhileThereIsAPlayer()
        {
            WaterRipples ripples = Add<WaterRipples>("Ripples");
            scene.SetActive(true);
            player.transform.position = new Vector3(4, 2, 0);
            Engine.Step(0.1f);
            // The ripples sit 1.5 above the player at (4, 2). After the player is destroyed they
            // stay at the last position.
            Assert.Equal(new Vector3(4, 3.5f, 0), ripples.transform.position);
            Object.DestroyImmediate(player.gameObject);
            Engine.Step(0.1f);
            Assert.Equal(new Vector3(4, 3.5f, 0), ripples.transform.position);
        }

        [Fact]
        public void BabyDragonPlaysEachStateAndSetsBegging()
        {
            Animator animator = Add<Animator>("BabyDragon");
            GNQBabyDragonQuarryController dragon = Add<GNQBabyDragonQuarryController>("Controller", ("dragonAnim", animator));
            scene.SetActive(true);
            (System.Action call, string state, bool begging)[] steps =
            {
                (dragon.BegStanding, "BabyDragon_PleadingStart", true),
                (dragon.Flying, "BabyDragon_Fly", true),
                (dragon.Idle, "BabyDragon_Blink", false),
                (dragon.BegSitting, "BabyDragon_SitPleadingStart", true),
                (dragon.HitRocks, "BabyDragon_FlyHurtStart", true),
                (dragon.Walk, "BabyDragon_Walk", false),
            };
            // Each call must play its own state and set IsBegging. IsBegging is true for both
            // pleading calls, Flying and HitRocks, and false for Idle and Walk.
            foreach ((System.Action call, string state, bool begging) in steps)
            {
                call();
                Assert.Equal((state, begging), (animator.playedState, animator.GetBool("IsBegging")));
            }
        }
    }
}
