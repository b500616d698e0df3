using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each of the s_NumOfImpactSupports slots holds one ripple. xy is the position on the surface, z
/// the power and w the age in seconds.
/// </summary>
public class WaterEffect : MonoBehaviour {

    protected static int s_NumOfImpactSupports = 8;
    /// <summary>
    /// A negative w marks a free slot. Impact and UpdateImpactData both rely on that sign.
    /// </summary>
    protected static Vector4 s_DefaultImpactData = new Vector4(0f, 0f, 0f, -1f);

    protected Material m_CurrentMaterial;
    protected float m_ImpactLifeCycle;
    protected List<Vector4> m_ImpactData = new List<Vector4>();
    public int m_Segments = 16;

    private void Start() {
        m_CurrentMaterial = GetComponent<Renderer>().material;
        m_CurrentMaterial.SetFloat("_SegmentX", m_Segments);   //water effect

        float fadingSpeed = m_CurrentMaterial.GetFloat("_ImpactWaveFadingSpeed");
        // The slot lifetime is in seconds. A fading speed of 2 gives 2 s. A speed of 0 gives
        // infinity, so slots would never free up.
        m_ImpactLifeCycle = 4.0f / fadingSpeed;

        InitializeWaterImpactData();
    }

    private void OnEnable() {
        WaterEffectManager.Instance.RegisterWaterEffect(this);
    }

    private void OnDisable() {
        if (WaterEffectManager.Instance != null) {
            WaterEffectManager.Instance.UnregisterWaterEffect(this);
        }
    }

    private void Update() {
        UpdateImpactData();
        SendDataToShader();
    }

    protected void InitializeWaterImpactData() {
        for (int i = 0; i < s_NumOfImpactSupports; i++) {
            m_ImpactData.Add(s_DefaultImpactData);
        }
    }

    protected void UpdateImpactData() {
        for (int i = 0; i < s_NumOfImpactSupports; i++) {

            // Not activated. Skip it.
            if (m_ImpactData[i].w < 0.0f) {
                continue;
            }

            // Reset the impact data when time is elapsed
            if (m_ImpactData[i].w >= m_ImpactLifeCycle) {
                m_ImpactData[i] = s_DefaultImpactData;
            }
            else {
                m_ImpactData[i] += new Vector4(0, 0, 0, Time.deltaTime);
            }
        }
    }

    protected void SendDataToShader() {
        for (int i = 0; i < s_NumOfImpactSupports; i++) {
            m_CurrentMaterial.SetVector("_ImpactData" + i, m_ImpactData[i]);
        }    
    }

    public bool Impact(Vector3 position, float power = 2f) {
        int availableSlotIndex = -1;
        for (int i = 0; i < s_NumOfImpactSupports; i++) {
            // Not activated yet
            if (m_ImpactData[i].w < 0.0f) {
                availableSlotIndex = i;
                break;
            }
        }
        // No available impact slot
        if (availableSlotIndex == -1) {
            return false;
        }

        // If the water concerned is not even close
        if (Mathf.Abs(position.y - transform.position.y) > 1f) {
            return false;
        }
        
        // Convert to the local space of this water
        var worldPos = new Vector4(position.x, position.y, position.z, 1);
        var gridLocalPos = transform.worldToLocalMatrix * worldPos;
        gridLocalPos.x /= m_Segments;
        gridLocalPos.z /= m_Segments;
        Vector4 impactData = new Vector4();
        // Dividing by m_Segments and adding 0.5 puts the centre at 0.5. With 16 segments, local x
        // = 8 gives 1.0.
        impactData.x = gridLocalPos.x + 0.5f;
        impactData.y = gridLocalPos.z + 0.5f;
        impactData.z = power;
        // Starts just above zero so the slot reads as active (w >= 0) right away.
        impactData.w = 0.00001f;
        m_ImpactData[availableSlotIndex] = impactData;
        
        return true;
    }
}
