/*
 * Animates a dissolve value on this object's own material between 0 and 1 when FadeIn or FadeOut
 * is requested. Awake snaps the value to the chosen start end. Update then steps the active fade
 * each frame until it reaches its bound, and the state returns to IDLE.
 */
using UnityEngine;

public class DissolvingEntity : MonoBehaviour
{
    public enum FadeState
    {
        IDLE,
        FADE_IN,
        FADE_OUT,

        COUNT
    }

    /// <summary>
    /// Comes from Renderer.material, which gives a per-renderer instance, so changes affect only
    /// this object.
    /// </summary>
    protected Material m_Material;
    /// <summary>
    /// Starts as IDLE, the enum's zero value, so nothing moves until a fade is requested.
    /// </summary>
    protected FadeState m_FadeState;
    [SerializeField]
    protected float m_FadeInSpeed = 0.3f;
    [SerializeField]
    protected float m_FadeOutSpeed = 0.3f;
    [SerializeField]
    protected bool m_StartFadedIn = true;
    protected string m_MaterialKey = "_DissolveStep";


    private void Awake()
    {
        // Expects a Renderer on the same GameObject.
        Renderer renderer = GetComponent<Renderer>();
        m_Material = renderer.material;
        float dissolveValue = m_Material.GetFloat(m_MaterialKey);
        if (m_StartFadedIn == true)
        {
            dissolveValue = 1.0f;
        }
        else
        {
            dissolveValue = 0.0f;
        }
        m_Material.SetFloat(m_MaterialKey, dissolveValue);
    }

	private void Update()
    {
        // All three run every frame; each returns early unless the state matches, so only one of
        // them acts.
        ProcessIdle();
        ProcessFadeIn();
        ProcessFadeOut();
	}

    public void FadeIn()
    {
        // Can interrupt a fade-out; the climb resumes from the current value rather than from 0.
        m_FadeState = FadeState.FADE_IN;
    }

    public void FadeOut()
    {
        m_FadeState = FadeState.FADE_OUT;
    }

    protected void ProcessIdle()
    {

    }

    protected void ProcessFadeIn()
    {
        if (m_FadeState != FadeState.FADE_IN)
        {
            return;
        }

        float dissolveValue = m_Material.GetFloat(m_MaterialKey);
        // With speed 0.3 and a 0.02 s frame this adds 0.006; going from 0 to 1 takes about 3.3 s.
        dissolveValue += m_FadeInSpeed * Time.deltaTime;
        if (dissolveValue >= 1.0f)
        {
            m_FadeState = FadeState.IDLE;
            dissolveValue = 1.0f;
        }

        m_Material.SetFloat(m_MaterialKey, dissolveValue);
    }

    protected void ProcessFadeOut()
    {
        if (m_FadeState != FadeState.FADE_OUT)
        {
            return;
        }

        float dissolveValue = m_Material.GetFloat(m_MaterialKey);
        dissolveValue -= m_FadeOutSpeed * Time.deltaTime;
        if (dissolveValue <= 0.0f)
        {
            m_FadeState = FadeState.IDLE;
            dissolveValue = 0.0f;
        }

        m_Material.SetFloat(m_MaterialKey, dissolveValue);
    }
}
