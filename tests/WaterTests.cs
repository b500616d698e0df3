/*
 * Checks water ripples and splashes. The level has two water surfaces, one at the origin
 * (optionally under a gate of relative height 1) and one 4 units lower, plus a splash prefab, two
 * power scales and water blocks. Each surface's material keeps eight impact slots, _ImpactData0 to
 * 7. The tests read each slot's z as the impact power and its w as age, positive while the ripple
 * lives and negative once the slot is free. The splashes that appear come from a pool of ten
 * particle systems, and the inactive block gets no splash.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WaterTests : GameTest
{
    /// <summary>A level with a water surface at the origin (under a gate of height 1 when asked), one on a lower level, and water blocks.</summary>
    static void Load(bool gate, params (Vector3 at, WaterEntity.WaterState state)[] blocks)
    {
        LevelScene.Load(() =>
        {
            var manager = WaterEffectManager.Instance;
            // The splash is a one-second, non-looping particle system with one-second lifetime.
            var splash = Host.MakePrefab(() => LevelScene.Add<ParticleSystem>(LevelScene.Obj("Splash"), "loop", false, "duration", 1f, "lifetime", 1f));
            Host.SetField(manager, "m_WaterSplashFX", splash.gameObject);
            // The two scales are levels 25 and 75, with powers 0.5 and 2.
            Host.SetField(manager, "m_WaterEffectScales", new[] { Scale(25, 0.5f), Scale(75, 2f) });
            var material = new Material("Water");
            material.SetFloat("_ImpactWaveFadingSpeed", 2f);
            foreach (var water in new[] { LevelScene.Obj("Water", gate ? LevelScene.Add<WaterGate>(LevelScene.Obj("Gate"), "m_RelativeHeight", 1f).transform : null), LevelScene.Obj("LowerWater", null, new Vector3(0, -4, 0)) })
            {
                LevelScene.Add<MeshRenderer>(water, "sharedMaterial", material);
                LevelScene.Add<WaterEffect>(water);
            }
            foreach (var b in blocks) LevelScene.Add<WaterEntity>(LevelScene.Obj("Block", null, b.at), "m_State", b.state);
        });
    }

    /// <summary>
    /// The value is boxed as object so the reflective field writes land on the very instance that
    /// is returned, whether the type is a struct or a class.
    /// </summary>
    static WaterEffectManager.WaterEffectScale Scale(int level, float power)
    {
        object scale = new WaterEffectManager.WaterEffectScale();
        Host.SetField(scale, "m_WaterLevel", level);
        Host.SetField(scale, "m_WaterPower", power);
        return (WaterEffectManager.WaterEffectScale)scale;
    }

    /// <summary>
    /// Finds the named surface and reads slot i from its renderer's material, the one the manager
    /// writes to.
    /// </summary>
    static Vector4 Slot(int i, string water = "Water") => Object.FindObjectsOfType<WaterEffect>().Single(w => w.name == water).GetComponent<Renderer>().material.GetVector("_ImpactData" + i);

    static List<ParticleSystem> Playing() => Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying).ToList();

    [Fact]
    public void ImpactsRippleTheWaterInFreeSlotsThatAgeOutAndSplashOnActiveWaterFromAPool()
    {
        Load(true, (new Vector3(4, 0, -8), WaterEntity.WaterState.ACTIVE), (new Vector3(2, 0, 0), WaterEntity.WaterState.INACTIVE), (Vector3.zero, WaterEntity.WaterState.SEMI_ACTIVE));
        // After loading, ten particle systems exist, the pool the splashes are drawn from.
        Assert.Equal(10, Object.FindObjectsOfType<ParticleSystem>().Length);
        WaterEffectManager.Instance.TriggerWaterEffect(new Vector3(4, 0, -8));
        Host.Step();
        // The first impact takes slot 0. Its age is one frame plus 0.00001, and one splash plays
        // at the active block.
        Assert.Equal(new Vector4(0.75f, 0f, 4f, 0.00001f + Host.FrameTime), Slot(0));
        Assert.Equal(new Vector3(4, 0, -8), Playing().Single().transform.position);
        // The lower surface is untouched by a hit on the upper one.
        Assert.True(Slot(0, "LowerWater").w < 0);
        // A hit on the lower level ripples only the water there.
        WaterEffectManager.Instance.TriggerWaterEffect(new Vector3(0, -4, 0));
        Host.Step();
        Assert.True(Slot(0, "LowerWater").w > 0 && Slot(1).w < 0);

        // The inactive block at (2,0,0) gets a ripple in slot 1 but no new splash.
        WaterEffectManager.Instance.TriggerWaterEffect(new Vector3(2, 0, 0));
        Host.Step();
        Assert.Single(Playing());
        Assert.True(Slot(1).w > 0);
        // Twelve more hits fill all eight slots but cap the playing splashes at ten.
        for (int i = 0; i < 12; ++i) WaterEffectManager.Instance.TriggerWaterEffect(new Vector3(0, 0, 0));
        Host.Step();
        Assert.Equal(10, Playing().Count);
        Assert.All(Enumerable.Range(0, 8), i => Assert.True(Slot(i).w > 0));

        // Ripples live 4 / fading speed = 2 s, splashes 2 s too.
        Host.Run(100);
        // Slot 7 is still alive 100 frames later. RunUntil then waits for every slot to free.
        Assert.True(Slot(7).w > 0);
        RunUntil(() => Enumerable.Range(0, 8).All(i => Slot(i).w < 0), 25);
        Assert.Empty(Playing());
        // Freed slots are reused from slot 0, and a pooled splash plays again.
        WaterEffectManager.Instance.TriggerWaterEffect(new Vector3(4, 0, -8));
        Host.Step();
        Assert.True(Slot(0).w > 0);
        Assert.Equal(new Vector3(4, 0, -8), Playing().Single().transform.position);
    }

    /// <summary>
    /// With the gate, impacts at heights 1, 0, -1 and 2.5 give powers 1, 4, 2 and 0. Without the
    /// gate, height 1 gives 2. Power 0 leaves slot 0 unused.
    /// </summary>
    [Theory]
    [InlineData(true, 1f, 1f)]
    [InlineData(true, 0f, 4f)]
    [InlineData(true, -1f, 2f)]
    [InlineData(false, 1f, 2f)]
    [InlineData(true, 2.5f, 0f)]
    public void TheImpactPowerIsScaledByTheFirstLevelAtOrAboveTheGatesHeightGap(bool gate, float y, float power)
    {
        Load(gate);
        WaterEffectManager.Instance.TriggerWaterEffect(new Vector3(0, y, 0));
        Host.Step();
        Assert.Equal(power, Slot(0).z);
        Assert.Equal(power > 0, Slot(0).w > 0);
    }
}
