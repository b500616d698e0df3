/*
 * Fades this object's material in two stages. Fading in first raises the _Color alpha to 1, then
 * raises _Transition to 1. Fading out lowers _Transition to 0, then lowers the alpha to 0. Awake
 * snaps both values to the chosen start end, and Update advances one stage at a time until the
 * state returns to IDLE.
 */
using UnityEngine;

public class TransitionEntity : MonoBehaviour
{
    public enum FadeState
    {
        IDLE,
        PRE_FADE_IN,
        FADE_IN,
        FADE_OUT,
        POST_FADE_OUT,

        COUNT
    }

    protected Material m_Material;
    protected FadeState m_FadeState;
    [SerializeField]
    protected float m_PreFadeInSpeed = 0.3f;
    [SerializeField]
    protected float m_FadeInSpeed = 0.3f;
    [SerializeField]
    protected float m_FadeOutSpeed = 0.3f;
    [SerializeField]
    protected float m_PostFadeOutSpeed = 0.3f;
    [SerializeField]
    protected bool m_StartFadedIn = true;


    private void Awake()
    {
        Renderer renderer = GetComponent<Renderer>();
        // This is a per-renderer instance, and the material must expose both _Transition and
        // _Color.
        m_Material = renderer.material;
        float transitionValue = m_Material.GetFloat("_Transition");
        Color color = m_Material.GetColor("_Color");
        if (m_StartFadedIn == true)
        {
            transitionValue = 1.0f;
            color.a = 1.0f;
        }
        else
        {
            transitionValue = 0.0f;
            color.a = 0.0f;
        }
        m_Material.SetFloat("_Transition", transitionValue);
        m_Material.SetColor("_Color", color);
    }

    private void Update()
    {
        ProcessIdle();
        // Order matters. When a stage finishes and hands over (pre-fade-in to fade-in, or fade-out
        // to post-fade-out), the next stage also runs in the same frame.
        ProcessPreFadeIn();
        ProcessFadeIn();
        ProcessFadeOut();
        ProcessPostFadeOut();
    }

    public void FadeIn()
    {
        // Always starts at the alpha stage. If alpha is already 1, it clamps and moves on within
        // one frame.
        m_FadeState = FadeState.PRE_FADE_IN;
    }

    public void FadeOut()
    {
        // Skips the alpha stage on the way out: _Transition drops first, and alpha drops only
        // after _Transition hits 0.
        m_FadeState = FadeState.FADE_OUT;
    }

    protected void ProcessIdle()
    {

    }

    protected void ProcessPreFadeIn()
    {
        if (m_FadeState != FadeState.PRE_FADE_IN)
        {
            return;
        }


        Color color = m_Material.GetColor("_Color");
        // At 0.3 per second from alpha 0, this stage takes about 3.3 s and the _Transition stage
        // takes another 3.3 s, so a full fade-in lasts about 6.7 s.
        color.a += m_PreFadeInSpeed * Time.deltaTime;
        if (color.a >= 1.0f)
        {
            m_FadeState = FadeState.FADE_IN;
            color.a = 1.0f;
        }

        m_Material.SetColor("_Color", color);
    }

    protected void ProcessFadeIn()
    {
        if (m_FadeState != FadeState.FADE_IN)
        {
            return;
        }

        float transitionValue = m_Material.GetFloat("_Transition");
        transitionValue += m_FadeInSpeed * Time.deltaTime;
        if (transitionValue >= 1.0f)
        {
            m_FadeState = FadeState.IDLE;
            transitionValue = 1.0f;
        }

        m_Material.SetFloat("_Transition", transitionValue);
    }

    protected void ProcessFadeOut()
    {
        if (m_FadeState != FadeState.FADE_OUT)
        {
            return;
        }

        float transitionValue = m_Material.GetFloat("_Transition");
        transitionValue -= m_FadeOutSpeed * Time.deltaTime;
        if (transitionValue <= 0.0f)
        {
            m_FadeState = FadeState.POST_FADE_OUT;
            transitionValue = 0.0f;
        }

        m_Material.SetFloat("_Transition", transitionValue);
    }

    protected void ProcessPostFadeOut()
    {
        if (m_FadeState != FadeState.POST_FADE_OUT)
        {
            return;
        }

        Color color = m_Material.GetColor("_Color");
        color.a -= m_PostFadeOutSpeed * Time.deltaTime;
        if (color.a <= 0.0f)
        {
            m_FadeState = FadeState.IDLE;
            color.a = 0.0f;
        }

        m_Material.SetColor("_Color", color);
    }
}
