/*
 * Moves this camera horizontally between anchor transforms that are children of the object tagged
 * WorldMapSwipeAnchors. Reset, which WorldMap calls when a page opens, picks an anchor and snaps
 * to it. In play mode, Update lets a mouse drag pull the camera; on release the camera either
 * keeps its anchor or steps to the neighbouring one, then eases there with SmoothDamp. Nothing
 * moves in edit mode.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// 
/// Camera controller script that recenter itself and supports input swipes  
/// 
/// </summary>
[ExecuteInEditMode]
public class WorldMapCameraSwipe : MonoBehaviour {
    //===========================================================================================
    [SerializeField]
    [Tooltip("Center on anchor SmoothDamp 'smoothTime' values")]
    float m_CenterOnAnchorSmoothTime = 0.5f;

    [SerializeField]
    [Tooltip("Swipe Lerp magnitude")]
    float m_SwipeLerpMagnitude = 100.0f;

    [SerializeField]
    [Tooltip("How much screen width needs to be swiped to center on next anchor")]
    float m_CenterOnNextAnchorSwipeSensitivity = 0.25f;

    //===========================================================================================
    Transform m_Anchors;
    
    Transform m_CurrentAnchor;

    float m_CenterOnAnchorVel;

    /// <summary>
    /// Screen x and camera x recorded when the button went down; the drag is measured from these
    /// values.
    /// </summary>
    float m_MouseButtonDownScreenPos;
    float m_MouseButtonDownCameraPos;

    //===========================================================================================
    bool HasMultipleAnchors  { get { return m_Anchors != null && m_Anchors.childCount > 0; } }

    //===========================================================================================
    public void Reset(Transform objectToCenterOn = null) {
        m_Anchors = GameObject.FindGameObjectWithTag("WorldMapSwipeAnchors").transform;
        if(m_Anchors == null) {
            Debug.LogError("No Swipe Anchor in current world-map");
        }

        // Without child anchors the parent itself is the anchor; otherwise it is the child nearest
        // objectToCenterOn, or the first child when none is given.
        if(!HasMultipleAnchors) {
            m_CurrentAnchor = m_Anchors;
        } else if (objectToCenterOn == null) {
            m_CurrentAnchor = m_Anchors.GetChild(0);
        } else {
            m_CurrentAnchor = m_Anchors.Cast<Transform>().OrderBy(arg => Vector3.Distance(arg.position, objectToCenterOn.position)).First();
        }
        transform.position = m_CurrentAnchor.position;
    }

    //===========================================================================================
    void Start() {
    }

    //===========================================================================================
    private void Update() {
        if(!Application.isPlaying)           return;
        if(!HasMultipleAnchors)  return;
        
        float currentMousePosX = Input.mousePosition.x;
        // Fraction of the screen width dragged since the press, negative when moving left.
        float screenWidthPercentage = (currentMousePosX - m_MouseButtonDownScreenPos) / Screen.width;
        Vector3 cameraCurrentPosition = transform.position;

        if(Input.GetMouseButton(0)) { //...IF MOUSE BUTTON PRESSED
            if (Input.GetMouseButtonDown(0)) {
		        m_MouseButtonDownScreenPos = currentMousePosX;
		        m_MouseButtonDownCameraPos = cameraCurrentPosition.x;
	        } else {     
		        // t is the negated fraction. Starting on the anchor, a 10% left drag gives t = 0.1
		        // and moves the camera 10 units toward anchor + m_SwipeLerpMagnitude with the
		        // default of 100; a right drag moves it the other way.
		        cameraCurrentPosition.x = Mathf.LerpUnclamped(m_MouseButtonDownCameraPos, m_CurrentAnchor.position.x + m_SwipeLerpMagnitude, -screenWidthPercentage);
		        transform.position = cameraCurrentPosition;
	        }
        } else {
            if(Input.GetMouseButtonUp(0)) {//...IF MOUSE BUTTON LIFTED
                // A drag wider than the sensitivity (a quarter of the screen by default) steps one
                // sibling: a right drag goes to the previous anchor and a left drag to the next,
                // clamped to the first and last.
                if(Mathf.Abs(screenWidthPercentage) > m_CenterOnNextAnchorSwipeSensitivity) {
		            int currentIndex = m_CurrentAnchor.GetSiblingIndex();
		            currentIndex += screenWidthPercentage > 0 ? -1 : 1;
		            currentIndex = Mathf.Clamp(currentIndex,0,m_Anchors.childCount-1);
		            m_CurrentAnchor = m_Anchors.GetChild(currentIndex);
	            }
                // Zeroing the velocity makes the ease-back start from rest instead of carrying the
                // earlier damping speed.
                m_CenterOnAnchorVel = 0;
            }

            cameraCurrentPosition.x = Mathf.SmoothDamp(cameraCurrentPosition.x, m_CurrentAnchor.position.x, ref m_CenterOnAnchorVel, m_CenterOnAnchorSmoothTime);
            transform.position = cameraCurrentPosition;
        }
    }
}
