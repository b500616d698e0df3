/*
 * Checks visual effects frame by frame. A transition manager fades a plain entity and a dissolving
 * entity while pulsing bloom, and a looping particle and sound effect is stopped either at once or
 * smoothly. A parallax layer counters camera motion, and MathHelper's direction, angle and
 * tolerance rules are checked. The transition test builds its level with Load, the others create
 * objects directly, and time advances only through Host.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static LevelScene;
using Dir = MathHelper.TargetRelativeDirection;
using Fade = TransitionEntity.FadeState;

public class EffectsTests : GameTest
{
    [Fact]
    public void TransitionsFadeEntitiesAndBloomInAndOut()
    {
        Material curtain = null, rock = null;
        // Both entities are built faded out; their materials are kept so shader properties can be
        // read each frame.
        Load(() =>
        {
            var fading = Obj("Curtain");
            curtain = fading.AddComponent<MeshRenderer>().material;
            Add<TransitionEntity>(fading, "m_StartFadedIn", false);
            var dissolving = Obj("Rock");
            rock = dissolving.AddComponent<MeshRenderer>().material;
            Add<DissolvingEntity>(dissolving, "m_StartFadedIn", false);
        });
        // A fixed 0.1-second frame keeps the fade progress per frame predictable.
        Host.FrameTime = 0.1f;
        BloomOptimized bloom = Camera.main.gameObject.AddComponent<BloomOptimized>();
        TransitionManager manager = Obj("Transitions").AddComponent<TransitionManager>();
        Host.Step();
        // One frame after setup everything is still fully faded out: alpha, transition and
        // dissolve step are all 0.
        Assert.Equal((0f, 0f, 0f), (curtain.GetColor("_Color").a, curtain.GetFloat("_Transition"), rock.GetFloat("_DissolveStep")));

        manager.FadeIn();
        Host.Step();
        // Fading in raises alpha first while _Transition stays 0, and the dissolve starts at once;
        // bloom rises above its resting value, 0.75.
        Assert.True(curtain.GetColor("_Color").a > 0 && curtain.GetFloat("_Transition") == 0 && rock.GetFloat("_DissolveStep") > 0);
        Assert.True(bloom.intensity > 0.75f);
        RunUntil(() => manager.FadeState == Fade.FADE_IN);
        // Bloom peaks at 2 in the FADE_IN state and is back at 0.75 once IDLE, with all three
        // values at 1.
        Assert.Equal(2f, bloom.intensity);
        RunUntil(() => manager.FadeState == Fade.IDLE);
        Assert.Equal(0.75f, bloom.intensity);
        Assert.Equal((1f, 1f, 1f), (curtain.GetColor("_Color").a, curtain.GetFloat("_Transition"), rock.GetFloat("_DissolveStep")));

        manager.FadeOut();
        Host.Step();
        // Fading out runs the other way: alpha holds at 1 while _Transition and the dissolve step
        // fall.
        Assert.True(curtain.GetColor("_Color").a == 1 && curtain.GetFloat("_Transition") < 1 && rock.GetFloat("_DissolveStep") < 1);
        RunUntil(() => manager.FadeState == Fade.POST_FADE_OUT);
        // Bloom again peaks at 2, now in POST_FADE_OUT, and everything ends at 0.
        Assert.Equal(2f, bloom.intensity);
        RunUntil(() => manager.FadeState == Fade.IDLE);
        Assert.Equal(0.75f, bloom.intensity);
        Assert.Equal((0f, 0f, 0f), (curtain.GetColor("_Color").a, curtain.GetFloat("_Transition"), rock.GetFloat("_DissolveStep")));
    }

    [Fact]
    public void LoopingFXStopsAtOnceOrSmoothly()
    {
        var go = new GameObject("Fire");
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        particles.lifetime = 1f;
        // The sound is on a child, so the test covers components found below the disabler's
        // object; the particles live for 1 second.
        AudioSource sound = Obj("Sound", go.transform).AddComponent<AudioSource>();
        var fx = go.AddComponent<LoopingFXDisabler>();
        fx.Play();
        Assert.True(particles.isPlaying && sound.isPlaying);
        // An immediate stop halts both and deactivates the object.
        fx.Stop(false);
        Assert.False(particles.isPlaying || sound.isPlaying || go.activeSelf);
        // A smooth stop on the inactive object followed by Play brings it back active, with both
        // playing.
        fx.Stop(true);
        fx.Play();
        Assert.True(go.activeSelf && particles.isPlaying && sound.isPlaying);

        // A smooth stop lowers the volume over frames while both keep playing.
        fx.Stop(true);
        Host.Step();
        Assert.True(sound.volume < 1 && sound.isPlaying && particles.isPlaying);
        RunUntil(() => !sound.isPlaying);
        // Once the sound ends, its volume is back at 1 and the particles still run; within 70 more
        // frames the object deactivates and the particles stop.
        Assert.Equal(1f, sound.volume);
        Assert.True(go.activeSelf && particles.isPlaying);
        RunUntil(() => !go.activeSelf, 70);
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void ParallaxMovesAgainstTheCameraOverItsPlane()
    {
        var cam = Obj("Camera", null, new Vector3(0, 10, -10));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(new Vector3(45, 0, 0));
        cam.AddComponent<Camera>();
        // The camera looks 45 degrees down from (0, 10, -10), and the layer's multiplier is 0.5.
        var layer = Add<Parallax>(Obj("Clouds"), "m_MovementMultiplier", 0.5f);
        Host.Step();
        // The camera moves 2 along x and 3 along its own forward; only the x part lies in the
        // camera's plane, so the layer goes to -0.5 × 2 = -1 on x, and the forward move adds
        // nothing.
        cam.transform.position += new Vector3(2, 0, 0) + cam.transform.forward * 3;
        Host.Step();
        Assert.True(MathHelper.AreAlmostEqual(new Vector3(-1, 0, 0), layer.transform.position));
        // A frame with a still camera leaves the layer where it is.
        Host.Step();
        Assert.True(MathHelper.AreAlmostEqual(new Vector3(-1, 0, 0), layer.transform.position));
    }

    [Fact]
    public void MathHelperDirectionRules()
    {
        Transform t = new GameObject("Entity").transform;
        t.position = new Vector3(10, 0, 10);
        // The entity is at (10, 0, 10) with default rotation. In these cases the larger of the x
        // and z offsets decides: +5 z gives FRONT and +5 x gives RIGHT. A target straight above
        // gives FRONT, and a tie of +5 x and -5 z gives BACK.
        foreach (var (target, expected) in new[] { (new Vector3(10, 3, 15), Dir.FRONT), (new Vector3(11, 0, 5), Dir.BACK), (new Vector3(15, 0, 11), Dir.RIGHT),
            (new Vector3(5, 0, 10), Dir.LEFT), (new Vector3(10, 7, 10), Dir.FRONT), (new Vector3(15, 0, 5), Dir.BACK) })
            Assert.Equal(expected, MathHelper.ComputeRelativeDirectionToPosition(t, target));
        // The cosines to the right axis are 0.928 for (1, 0.4, 0) and 0.894 for (1, 0.5, 0), so
        // the limit lies between them.
        Assert.True(MathHelper.IsInSameDirection(Vector3.right, new Vector3(1, 0.4f, 0).normalized));
        Assert.False(MathHelper.IsInSameDirection(Vector3.right, new Vector3(1, 0.5f, 0).normalized));
        // The first pair shares x and y and differs only in z; the second pair differs in y too.
        Assert.True(MathHelper.IsInSameAxisLine(new Vector3(1, 2, 3), new Vector3(1, 2, -7)));
        Assert.False(MathHelper.IsInSameAxisLine(new Vector3(1, 2, 3), new Vector3(1, 5, -7)));
        // An offset of exactly 0.1 passes with tolerance 0.1 but fails with the default, which is
        // therefore smaller.
        Assert.True(MathHelper.AreAlmostEqual(Vector3.zero, new Vector3(0.1f, 0, 0), 0.1f));
        Assert.False(MathHelper.AreAlmostEqual(Vector3.zero, new Vector3(0.1f, 0, 0)));
    }
}
