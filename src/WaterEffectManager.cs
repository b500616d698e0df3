/*
 * Tracks registered water surfaces, and when something hits water it sends a ripple to each of
 * them and plays a pooled splash. Ripple power is scaled by the hit's distance from a parent
 * WaterGate's height, using the first matching WaterEffectScale. ResetRuntime must run first: it
 * fills the splash pool and caches every WaterEntity, which GetWaterEntityAtWorldPosition loops
 * over.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterEffectManager : MonoSingleton<WaterEffectManager>
{

    // Size of the pool of water splash fx.
    private const int WATER_FX_POOL_SIZE = 10;

    [Tooltip("The Water splash effect use to create splashes")]
    [SerializeField] private GameObject m_WaterSplashFX;

    private WaterEntity[] m_AllWaterEntities;
    private HashSet<WaterEffect> m_WaterEffects = new HashSet<WaterEffect>();
    private List<ParticleSystem> m_WaterSplashFXInstances = new List<ParticleSystem>(WATER_FX_POOL_SIZE);

    [Tooltip("Water effect power scale, relative to the water height"), SerializeField]
    private WaterEffectScale[] m_WaterEffectScales = new WaterEffectScale[0];

    [System.Serializable]
    public struct WaterEffectScale {
        public int WaterLevel { get { return m_WaterLevel; } }
        [Tooltip("Tile height, in percentage."), SerializeField, Range(0, 100)] private int m_WaterLevel;
        public float WaterPower { get { return m_WaterPower; } }
        [Tooltip("Water Effect multiplier"), SerializeField] private float m_WaterPower;
    }

    public void ResetRuntime() {
        InstantiateWaterSplashFX();
        m_AllWaterEntities = FindObjectsOfType<WaterEntity>();
    }

    // Can't be done in Awake because some poolable object might get destroyed or disabled and we also need all of them.
    private void InstantiateWaterSplashFX() {
        // Builds the pool of ten splash instances only once; later calls, or a missing prefab,
        // leave it as is.
        if (m_WaterSplashFXInstances.Count == 0 &&
            m_WaterSplashFX != null) {
            for (int i = 0; i < WATER_FX_POOL_SIZE; ++i) {
                GameObject waterFX = Instantiate(m_WaterSplashFX);
                m_WaterSplashFXInstances.Add(waterFX.GetComponent<ParticleSystem>());
            }
        }
    }

    private void PlayWaterSplashEffect(Vector3 position) {
        // Uses the first instance that is not playing; when all ten are busy, no splash is shown.
        foreach (ParticleSystem fx in m_WaterSplashFXInstances) {
            // If someone works too much with his entities, we might not have enough WaterSplashFX in our pool.
            if (!fx.isPlaying) {
                fx.transform.position = position;
                fx.Play();
                break;
            }
        }
    }

    public void RegisterWaterEffect(WaterEffect waterEffect) {
        if (!m_WaterEffects.Contains(waterEffect)) {
            m_WaterEffects.Add(waterEffect);
        }
    }

    public void UnregisterWaterEffect(WaterEffect waterEffect) {
        m_WaterEffects.Remove(waterEffect);
    }

    public void TriggerWaterEffect(Vector3 position, float power = 2f) {
        foreach (WaterEffect item in m_WaterEffects) {
            var percentDiff = 0f;
            var waterGate = item.GetComponentInParent<WaterGate>();
            var waterPower = 1f;
            if (waterGate != null) {
                // Vertical gap as a percentage of two units: a RelativeHeight of 1.0 and a hit at
                // y 0.5 give 0.5 / 2 * 100 = 25. Scales are tried in array order and the first
                // with a WaterLevel of at least that value wins. If none match, or there is no
                // WaterGate, the multiplier stays 1.
                percentDiff = Mathf.Abs(waterGate.RelativeHeight - position.y) / 2 * 100f;

                foreach (WaterEffectScale arrayElement in m_WaterEffectScales) {
                    if (percentDiff <= arrayElement.WaterLevel) {
                        waterPower = arrayElement.WaterPower;
                        break;
                    }
                }
            }

            // Every registered surface is hit, and the result is not used here. Impact itself
            // ignores surfaces more than one unit away vertically or with no free ripple slot.
            item.Impact(position, power * waterPower);
        }

        // Verify that this position is actually a water block.
        WaterEntity waterEntity = GetWaterEntityAtWorldPosition(position + Vector3.up, true);
        // The splash plays only if an active or semi-active water entity occupies the cell one
        // unit above the hit point.
        if (waterEntity != null) {
            // This should be done after water special effects (but doesn't require it)
            PlayWaterSplashEffect(position);
        }
    }

    public WaterEntity GetWaterEntityAtWorldPosition(Vector3 worldPos, bool onlyActiveOrSemiActive = false) {
        Vector3 gridPos = NavigationCube.ConvertWorldPositionToGridCoord(worldPos);
        foreach (WaterEntity waterEntity in m_AllWaterEntities) {
            Vector3 waterGridPos = NavigationCube.ConvertWorldPositionToGridCoord(waterEntity.transform.position);
            if (gridPos == waterGridPos) {
                // The first entity in the cell decides: if it is neither active nor semi-active,
                // null is returned without checking any other entity there.
                if (onlyActiveOrSemiActive &&
                    !waterEntity.IsActive() &&
                    !waterEntity.IsSemiActive()) {
                    return null;
                }
                return waterEntity;
            }
        }
        return null;
    }
}
