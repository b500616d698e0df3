/*
 * Runs a one-off scripted dialog when a cinematic event or trigger fires. LoadStateData registers
 * the handlers, and the coroutine unregisters them so the sequence plays once per load. The
 * coroutine locks gameplay input and places the Player (or the Companion if there is no Player)
 * plus an optional second character. It then aims the camera from an anchor and shows the speech
 * lines. Finally it returns everyone to their start and releases the lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// For now this script is specific for the speech sequence in Level A08
/// </summary>
public class SpeechSequenceHandler : MonoBehaviour, LevelController.ILevelEntity
{
    [SerializeField]
    private Transform m_SpeechCameraAnchor = null;

    [SerializeField]
    [Tooltip("The speech sequence asset")]
    private List<string> m_SpeechSequence = new List<string>();

    /// <summary>
    /// Both overloads route to the same coroutine, so either event source can start the sequence.
    /// </summary>
    private void HandleCinematicEvent()
    {
        ProcessCinematicEvent();
    }

    private void HandleCinematicEvent(GameObject sender)
    {
        ProcessCinematicEvent();
    }

    private void ProcessCinematicEvent()
    {
        StartCoroutine(ProcessCinematicEventCoroutine());
    }

    private IEnumerator ProcessCinematicEventCoroutine()
    {
        InputManager.Instance.SetGameplayInputLockByCaller(this, true);

        // This is a deferred LINQ query: FindObjectsOfType runs again each time it is enumerated,
        // here once for each lookup below and again wherever it is enumerated later.
        IEnumerable<DialogCharacter> protagonists = from DialogCharacter arg in FindObjectsOfType<DialogCharacter>() where arg.isActiveAndEnabled select arg;
        DialogCharacter protagonistA = (from DialogCharacter arg in protagonists where arg.name == "Player" select arg).FirstOrDefault();
        DialogCharacter protagonistB = (from DialogCharacter arg in protagonists where arg.name == "Companion" select arg).FirstOrDefault();

        // Requires at least one of the two characters to be active.
        if (protagonistA == null)
        {
            // Player is not present, companion gets the key role
            protagonistA = protagonistB;
            protagonistB = null;
        }

        // These run before the first yield, so an event arriving during the sequence cannot start
        // a second coroutine.
        GetComponent<EventListener>().UnRegister(HandleCinematicEvent);
        GetComponent<TriggerController>().UnregisterTriggerEvent(HandleCinematicEvent);

        // Wait for intro camera anim to be finished
        LevelIntro levelIntro = FindObjectOfType<LevelIntro>();
        while (levelIntro.CurrentState == LevelIntro.State.RUNNING_CAM_ANIM)
        {
            yield return null;
        }

        NavigationCube.Face speechSequenceFace = NavigationCube.GetCubeFaceOwningEntity(gameObject);
        InTilePositioning speechSequenceInTilePositionning = speechSequenceFace.Cube.GetComponent<InTilePositioning>();
        Vector3 nextTileDir = transform.forward;

        Vector3 protagonistAOriginalPosition = protagonistA.transform.position;
        Vector3 protagonistAOriginalOrientation = protagonistA.transform.forward;
        // A is sent to an arrival point in the cube owning this handler, with the handler's
        // forward as the direction.
        Vector3 protagonistAPosition = speechSequenceInTilePositionning.GetMoveArrivalPosition(protagonistA.gameObject);
        protagonistA.StartDialog(protagonistAPosition, nextTileDir, true);

        // These defaults matter only when B exists; EndDialog reads them only under the same
        // check.
        Vector3 protagonistBOriginalPosition = Vector3.zero;
        Vector3 protagonistBOriginalOrientation = Vector3.forward;
        if (protagonistB != null)
        {
            NavigationCube.Face spawnPointFace = NavigationCube.GetCubeFaceOwningEntity(protagonistB.gameObject);
            
            protagonistBOriginalPosition = protagonistB.transform.position;
            protagonistBOriginalOrientation = protagonistB.transform.forward;
            // B's target is the cube looked up from B's own cube and the handler's forward
            // direction.
            NavigationCube protagonistBSpawnPointFaceCube = NavigationCube.GetCubeByCubeAndDir(spawnPointFace.Cube, NavigationCube.GetDirectionFromVector(nextTileDir));
            Vector3 protagonistBPosition = protagonistBSpawnPointFaceCube.GetComponent<InTilePositioning>().GetMoveArrivalPosition(protagonistB.gameObject);
            protagonistB.StartDialog(protagonistBPosition, nextTileDir, false);
        }

        // Rotate camera so it's facing the characters. The aim is to make it looks like the camera is following the characters
        GameCamera camera = FindObjectOfType<GameCamera>();
        // The sign of each dot shows which side of the handler's right axis a view points toward.
        // A negative product means the camera and the anchor face opposite sides.
        float dotCameraWithSpeechHandler = Vector3.Dot(camera.transform.forward, transform.right);
        float dotAnchorWithSpeechHandler = Vector3.Dot(m_SpeechCameraAnchor.forward, transform.right);
        if (dotCameraWithSpeechHandler * dotAnchorWithSpeechHandler < 0.0f)
        {
            // Cameras are not looking in the same direction, rotate + reflect the anchor
            float anchoreYRot = m_SpeechCameraAnchor.localRotation.eulerAngles.y;
            // Mirrors the anchor so the shot keeps the camera's side. For a pure yaw of 30 degrees
            // the result is -30, and a local x of 2 becomes -2. The anchor is edited in place.
            m_SpeechCameraAnchor.Rotate(new Vector3(0.0f, -2.0f * anchoreYRot, 0.0f));
            Vector3 anchorPosition = m_SpeechCameraAnchor.localPosition;
            m_SpeechCameraAnchor.localPosition = new Vector3(-anchorPosition.x, anchorPosition.y, anchorPosition.z);
        }

        camera.IsBreathing = true;
        camera.SetTargetEulerAnglesAndPosition(m_SpeechCameraAnchor.rotation.eulerAngles, m_SpeechCameraAnchor.position);

        // && binds tighter than ||, so this waits while A is not ready, or while B exists and is
        // not ready.
        while (protagonistA.IsReady == false
            || protagonistB != null && protagonistB.IsReady == false)
        {
            yield return null;
        }

        // Show speech box
        CinematicSpeechbox speechBox = HUD.Instance.CinematicSpeechbox;
        speechBox.Show(m_SpeechSequence, protagonists, null, true);
        // The box's active flag is the only signal polled here for the end of the lines.
        while (speechBox.gameObject.activeSelf == true)
        {
            yield return null;
        }
        
        // End dialogs
        protagonistA.EndDialog(protagonistAOriginalPosition, protagonistAOriginalOrientation, true);
        if (protagonistB != null)
        {
            protagonistB.EndDialog(protagonistBOriginalPosition, protagonistBOriginalOrientation, false);
        }

        camera.CenterOnCurrentAnchor();
        
        // Waits until both characters drop IsReady, then releases the caller-keyed lock taken at
        // the start.
        while (protagonistA.IsReady == true
            || protagonistB != null && protagonistB.IsReady == true)
        {
            yield return null;
        }

        InputManager.Instance.SetGameplayInputLockByCaller(this, false);
    }

    ////////////////////////////////////
    // LevelController.ILevelEntity Impl
    public LevelController.StateData SaveStateData(bool isFirstSaveSinceSectionChange)
    {
        // This entity keeps no saved state; replay after a load relies on LoadStateData
        // re-registering the handlers.
        return null;
    }

    public void LoadStateData(LevelController.StateData stateData, bool isCurrentSection)
    {
        // Checks first so that repeated loads do not register the handler twice.
        if (GetComponent<EventListener>().IsRegistered(HandleCinematicEvent) == false)
        {
            GetComponent<EventListener>().Register(HandleCinematicEvent);
        }

        if (GetComponent<TriggerController>().IsRegisteredTriggerEvent(HandleCinematicEvent) == false)
        {
            GetComponent<TriggerController>().RegisterTriggerEvent(HandleCinematicEvent);
        }
    }
    // LevelController.ILevelEntity Impl
    ////////////////////////////////////
}
