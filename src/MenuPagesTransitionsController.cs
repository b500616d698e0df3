using UnityEngine;

/// <summary>
/// Switches between the menu scenes' containers: the new page is shown in place (a carousel measures
/// its centre when it starts) while the page shown before slides out, then that one is hidden and put
/// back in place. It belongs in the HomePage scene, outside its MenuContainer, so it goes with the
/// pages it moves.
/// </summary>
public class MenuPagesTransitionsController : MonoSingleton<MenuPagesTransitionsController>
{
	[SerializeField, Tooltip("Duration of a page transition, in seconds")]
	float m_TransitionDuration = 0.3f;

	[SerializeField, Tooltip("Distance a page slides, in its parent's units")]
	float m_SlideDistance = 1080f;

	[SerializeField, Tooltip("Optional shrinking circle, centred on the pointer when a transition asks for it")]
	Transform m_ShrinkingCircle;

	Transform m_CurrentPage;
	Transform m_PreviousPage;
	Vector3 m_PreviousRestPosition;
	Vector3 m_Offset;
	float m_Elapsed;
	bool m_IsSliding;

	/// <summary>
	/// Shows the page at once (a running transition is finished first); the previous page leaves to the
	/// left going forward, or downwards when vertical, and to the other side going back.
	/// </summary>
	public void DoTransitionToPage(Transform pageContainer, bool isHorizontal, bool isForward, bool setShinkingCirclePos = false)
	{
		if (m_IsSliding)
		{
			Slide(1f);
		}

		if (setShinkingCirclePos && m_ShrinkingCircle != null)
		{
			m_ShrinkingCircle.position = Input.mousePosition;
		}

		m_PreviousPage = m_CurrentPage != pageContainer ? m_CurrentPage : null;
		if (m_PreviousPage != null)
		{
			m_PreviousRestPosition = m_PreviousPage.localPosition;
		}
		m_CurrentPage = pageContainer;
		m_Offset = (isHorizontal ? new Vector3(m_SlideDistance, 0f) : new Vector3(0f, m_SlideDistance)) * (isForward ? 1f : -1f);

		pageContainer.gameObject.SetActive(true);
		m_Elapsed = 0f;
		m_IsSliding = true;
		Slide(0f);
	}

	void Update()
	{
		if (m_IsSliding)
		{
			m_Elapsed += Time.deltaTime;
			Slide(Mathf.Clamp01(m_Elapsed / m_TransitionDuration));
		}
	}

	/// <summary>
	/// Places the previous page at the given progress, 0 to 1; at 1 it is hidden. The first
	/// transition has no previous page.
	/// </summary>
	void Slide(float progress)
	{
		if (m_PreviousPage != null)
		{
			m_PreviousPage.localPosition = m_PreviousRestPosition - m_Offset * progress;
		}

		if (progress < 1f)
		{
			return;
		}

		m_IsSliding = false;
		if (m_PreviousPage != null)
		{
			m_PreviousPage.gameObject.SetActive(false);
			m_PreviousPage.localPosition = m_PreviousRestPosition;
		}
	}
}
