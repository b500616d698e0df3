/*
 * Starts fades on every active TransitionEntity and DissolvingEntity, then runs its own bloom
 * pulse on the main camera. The bloom rises to a maximum and falls back to the intensity recorded
 * at Start. It follows the same four non-idle states as TransitionEntity but with its own timing,
 * so it does not wait for the entities. FadeState reports only this pulse.
 */
using UnityEngine;

public class TransitionManager : MonoSingleton<TransitionManager>
{
    /// <summary>
    /// Baseline bloom intensity, captured once in Start; both falling stages stop here.
    /// </summary>
    protected float m_PrevCamIntensity;

    public TransitionEntity.FadeState FadeState
    {
        get { return m_FadeState; }
    }

    /// <value>Getter of the bloom effect parameters for camera</value>
    private UnityStandardAssets.ImageEffects.BloomOptimized Bloom
    {
        get
        {
            // Looked up again on every access, so the main camera must carry BloomOptimized
            // whenever a fade runs.
            return Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
        }
    }


    // Transition support
    private TransitionEntity.FadeState m_FadeState = TransitionEntity.FadeState.IDLE;
    [SerializeField]
    protected float m_CamIntensityPreFadeInSpeed = 0.2f;
    [SerializeField]
    protected float m_CamIntensityFadeInSpeed = 0.2f;
    [SerializeField]
    protected float m_CamIntensityFadeOutSpeed = 0.2f;
    [SerializeField]
    protected float m_CamIntensityPostFadeOutSpeed = 0.2f;
    [SerializeField]
    protected float m_MaxCamIntensity = 2.0f;
    // End of transition support


    private void Start()
    {
        m_PrevCamIntensity = Bloom.intensity;
    }

    private void Update()
    {
        // Unlike TransitionEntity, only one stage runs per frame, so a handover takes effect on
        // the next frame.
        switch (m_FadeState)
        {
            case TransitionEntity.FadeState.IDLE:
                ProcessIdle();
                break;
            case TransitionEntity.FadeState.PRE_FADE_IN:
                ProcessPreFadeIn();
                break;
            case TransitionEntity.FadeState.FADE_IN:
                ProcessFadeIn();
                break;
            case TransitionEntity.FadeState.FADE_OUT:
                ProcessFadeOut();
                break;
            case TransitionEntity.FadeState.POST_FADE_OUT:
                ProcessPostFadeOut();
                break;
        }
    }

    public void FadeIn()
    {
        // Fade in every transition entities present in the scene
        TransitionEntity[] transitionEntities = GameObject.FindObjectsOfType<TransitionEntity>();
        foreach (TransitionEntity transitionEntity in transitionEntities)
        {
            transitionEntity.FadeIn();
        }


        DissolvingEntity[] dissolventEntities = GameObject.FindObjectsOfType<DissolvingEntity>();
        foreach (DissolvingEntity dissolventEntity in dissolventEntities)
        {
            dissolventEntity.FadeIn();
        }


        // Starting processing FadeIn transition
        m_FadeState = TransitionEntity.FadeState.PRE_FADE_IN;
    }

    public void FadeOut()
    {
        // Fade out every transition entities present in the scene
        TransitionEntity[] transitionEntities = GameObject.FindObjectsOfType<TransitionEntity>();
        foreach (TransitionEntity transitionEntity in transitionEntities)
        {
            transitionEntity.FadeOut();
        }


        DissolvingEntity[] dissolventEntities = GameObject.FindObjectsOfType<DissolvingEntity>();
        foreach (DissolvingEntity dissolventEntity in dissolventEntities)
        {
            dissolventEntity.FadeOut();
        }


        // Starting processing FadeOut transition
        m_FadeState = TransitionEntity.FadeState.FADE_OUT;
    }

    protected void ProcessIdle()
    {

    }

    protected void ProcessPreFadeIn()
    {
        // For example, with baseline 0.5, max 2 and 0.2 per second, the rise takes 7.5 s and the
        // fall another 7.5 s, so the whole pulse lasts 15 s.
        Bloom.intensity += m_CamIntensityPreFadeInSpeed * Time.deltaTime;
        if (Bloom.intensity >= m_MaxCamIntensity)
        {
            Bloom.intensity = m_MaxCamIntensity;

            m_FadeState = TransitionEntity.FadeState.FADE_IN;
        }
    }

    protected void ProcessFadeIn()
    {
        Bloom.intensity -= m_CamIntensityFadeInSpeed * Time.deltaTime;
        // Uses strict less-than, so the stage ends on the frame the value dips below the baseline
        // and then snaps back to it.
        if (Bloom.intensity < m_PrevCamIntensity)
        {
            Bloom.intensity = m_PrevCamIntensity;

            m_FadeState = TransitionEntity.FadeState.IDLE;
        }
    }

    protected void ProcessFadeOut()
    {
        Bloom.intensity += m_CamIntensityFadeOutSpeed * Time.deltaTime;
        if (Bloom.intensity >= m_MaxCamIntensity)
        {
            Bloom.intensity = m_MaxCamIntensity;

            // Fade-out uses the same up-then-down pulse as fade-in, through different states and
            // speeds.
            m_FadeState = TransitionEntity.FadeState.POST_FADE_OUT;
        }
    }

    protected void ProcessPostFadeOut()
    {
        Bloom.intensity -= m_CamIntensityPostFadeOutSpeed * Time.deltaTime;
        if (Bloom.intensity < m_PrevCamIntensity)
        {
            Bloom.intensity = m_PrevCamIntensity;

            m_FadeState = TransitionEntity.FadeState.IDLE;
        }
    }
}
