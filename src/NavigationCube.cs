using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One cell of the navigation grid. Entities stand on its faces, and path links join the UP faces of
/// neighbouring cubes.
/// </summary>
public class NavigationCube : MonoBehaviour
{
    public enum Direction
    {
        FORWARD,
        BACK,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    /// <summary>
    /// What a search accepts on the destination face besides a free face; BIG_JUMP also accepts cubes two cells away.
    /// </summary>
    [Flags]
    public enum PathLinksSearchMask
    {
        NONE = 0,
        NOT_REACHABLE = 1,
        FIRE = 2,
        BIG_JUMP = 4
    }

    public static readonly Dictionary<Direction, Vector3> FACE_DIRECTIONS = new Dictionary<Direction, Vector3>
    {
        { Direction.FORWARD, Vector3.forward },
        { Direction.BACK, Vector3.back },
        { Direction.LEFT, Vector3.left },
        { Direction.RIGHT, Vector3.right },
        { Direction.UP, Vector3.up },
        { Direction.DOWN, Vector3.down }
    };

    public class AddRemoveFaceEntityMessageArgs
    {
        public GameObject Entity;
    }

    public struct Face
    {
        private NavigationCube m_Cube;
        private Direction m_FaceID;

        public Face(NavigationCube cube, Direction faceID)
        {
            m_Cube = cube;
            m_FaceID = faceID;
        }

        public NavigationCube Cube
        {
            get { return m_Cube; }
        }

        public Direction FaceID
        {
            get { return m_FaceID; }
        }

        public bool IsValid
        {
            get { return m_Cube != null; }
        }

        public bool Equals(Face other)
        {
            return m_Cube == other.m_Cube && m_FaceID == other.m_FaceID;
        }

        /// <summary>
        /// A link to itself when the target is this face, a WALK link to the UP face of a neighbouring cube,
        /// a BIG_JUMP link to the UP face two cells away in a straight line (mask BIG_JUMP), else NONE.
        /// An occupied target face is only linked when the mask accepts what its entities make of it.
        /// </summary>
        public PathLink GetPathLinkToTargetCubeFace(Face target, PathLinksSearchMask mask)
        {
            if (!IsValid || !target.IsValid)
            {
                return new PathLink();
            }
            if (Equals(target))
            {
                return new PathLink(this, target, PathLink.LinkType.WALK);
            }
            if (m_FaceID != Direction.UP || target.m_FaceID != Direction.UP || (target.GetBlocking() & ~mask) != 0)
            {
                return new PathLink();
            }

            Vector3 offset = target.m_Cube.GridPosition - m_Cube.GridPosition;
            bool isStraight = offset.y == 0f && (offset.x == 0f || offset.z == 0f);
            float distance = Mathf.Abs(offset.x) + Mathf.Abs(offset.z);
            if (isStraight && distance == 1f)
            {
                return new PathLink(this, target, PathLink.LinkType.WALK);
            }
            if (isStraight && distance == 2f && (mask & PathLinksSearchMask.BIG_JUMP) != 0)
            {
                return new PathLink(this, target, PathLink.LinkType.BIG_JUMP);
            }
            return new PathLink();
        }

        /// <summary>
        /// World position of the face's centre, half a cube away from the cube's centre along the face's
        /// direction, taken from the position used by link detection or from where the cube is now.
        /// </summary>
        public Vector3 GetWorldPositionAwayFromFace(bool useLinkDetectionPosition)
        {
            Vector3 centre = useLinkDetectionPosition ? m_Cube.PositionUsedByLinkDetection : m_Cube.transform.position;
            return centre + Vector3.Scale(FACE_DIRECTIONS[m_FaceID], GlobalParameters.CubeDimensions * 0.5f);
        }

        public T GetFirstEntityComponentOnFace<T>() where T : Component
        {
            foreach (GameObject entity in m_Cube.GetEntitiesByFace(m_FaceID))
            {
                T component = entity.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// What the entities on this face make of it, from their connectors; an entity without one is an obstacle.
        /// </summary>
        private PathLinksSearchMask GetBlocking()
        {
            PathLinksSearchMask blocking = PathLinksSearchMask.NONE;
            foreach (GameObject entity in m_Cube.GetEntitiesByFace(m_FaceID))
            {
                NavigationCubeConnector connector = entity.GetComponent<NavigationCubeConnector>();
                blocking |= connector != null ? connector.FaceBlocking : PathLinksSearchMask.NOT_REACHABLE;
            }
            return blocking;
        }
    }

    public struct PathLink
    {
        public enum LinkType
        {
            NONE,
            WALK,
            BIG_JUMP
        }

        private Face m_OriginFace;
        private Face m_DestinationFace;
        private LinkType m_LinkType;

        public PathLink(Face originFace, Face destinationFace, LinkType linkType)
        {
            m_OriginFace = originFace;
            m_DestinationFace = destinationFace;
            m_LinkType = linkType;
        }

        public Face OriginFace
        {
            get { return m_OriginFace; }
        }

        public Face DestinationFace
        {
            get { return m_DestinationFace; }
        }

        public LinkType LinkTypeValue
        {
            get { return m_LinkType; }
        }
    }

    private static List<NavigationCube> s_Cubes = new List<NavigationCube>();
    private static Dictionary<GameObject, Face> s_EntityFaces = new Dictionary<GameObject, Face>();

    private Vector3 m_PositionUsedByLinkDetection;
    private bool m_HasPositionUsedByLinkDetection = false;

    /// <summary>
    /// Where links are computed from: its own position until a mover sets the position it will have.
    /// </summary>
    public Vector3 PositionUsedByLinkDetection
    {
        get { return m_HasPositionUsedByLinkDetection ? m_PositionUsedByLinkDetection : transform.position; }
        set
        {
            m_PositionUsedByLinkDetection = value;
            m_HasPositionUsedByLinkDetection = true;
        }
    }

    public Vector3 GridPosition
    {
        get { return ConvertWorldPositionToGridCoord(PositionUsedByLinkDetection); }
    }

    private void OnEnable()
    {
        s_Cubes.Add(this);
    }

    private void OnDisable()
    {
        s_Cubes.Remove(this);
    }

    public static Vector3 ConvertWorldPositionToGridCoord(Vector3 worldPosition)
    {
        Vector3 coord = Vector3.Scale(worldPosition, GlobalParameters.InversedCubeDimensions);
        return new Vector3(Mathf.RoundToInt(coord.x), Mathf.RoundToInt(coord.y), Mathf.RoundToInt(coord.z));
    }

    public static NavigationCube GetCubeByGridPosition(Vector3 gridPosition)
    {
        foreach (NavigationCube cube in s_Cubes)
        {
            if (cube.GridPosition == gridPosition)
            {
                return cube;
            }
        }
        return null;
    }

    public static NavigationCube GetCubeByCubeAndDir(NavigationCube cube, Direction dir)
    {
        return GetCubeByGridPosition(cube.GridPosition + FACE_DIRECTIONS[dir]);
    }

    /// <summary>
    /// The direction closest to the given vector.
    /// </summary>
    public static Direction GetDirectionFromVector(Vector3 vector)
    {
        Direction closest = Direction.FORWARD;
        float bestDot = float.MinValue;
        foreach (KeyValuePair<Direction, Vector3> pair in FACE_DIRECTIONS)
        {
            float dot = Vector3.Dot(vector, pair.Value);
            if (dot > bestDot)
            {
                bestDot = dot;
                closest = pair.Key;
            }
        }
        return closest;
    }

    /// <summary>
    /// The face the entity stands on; not valid when it stands on none.
    /// </summary>
    public static Face GetCubeFaceOwningEntity(GameObject entity)
    {
        Face face;
        s_EntityFaces.TryGetValue(entity, out face);
        return face;
    }

    /// <summary>
    /// Takes the entity off the face it stands on and puts it on the given face when that one is valid,
    /// under that face's cube (unless that cube is in its own hierarchy), keeping its world position.
    /// Each change sends OnEntityRemovedFromFace / OnEntityAddedToFace to the cube and its parents.
    /// </summary>
    public static void MoveEntityToFace(GameObject entity, Face face)
    {
        Face previousFace = GetCubeFaceOwningEntity(entity);
        s_EntityFaces.Remove(entity);
        if (previousFace.IsValid)
        {
            previousFace.Cube.SendToHierarchy("OnEntityRemovedFromFace", entity);
        }

        if (face.IsValid)
        {
            s_EntityFaces[entity] = face;
            // The entity goes with the cube it stands on, so a moving platform or tile carries it;
            // a cube of its own already moves with it.
            if (!face.Cube.transform.IsChildOf(entity.transform))
            {
                entity.transform.SetParent(face.Cube.transform, true);
            }
            face.Cube.SendToHierarchy("OnEntityAddedToFace", entity);
        }
    }

    public PathLink GetPathLinkByDirection(Direction face, Direction dir)
    {
        return new Face(this, face).GetPathLinkToTargetCubeFace(new Face(GetCubeByCubeAndDir(this, dir), face), PathLinksSearchMask.NONE);
    }

    public PathLink GetPathLinkToTargetCube(NavigationCube target, PathLinksSearchMask mask)
    {
        return new Face(this, Direction.UP).GetPathLinkToTargetCubeFace(new Face(target, Direction.UP), mask);
    }

    public IEnumerable<GameObject> GetEntitiesByFace(Direction face)
    {
        return from pair in s_EntityFaces where pair.Value.Cube == this && pair.Value.FaceID == face select pair.Key;
    }

    private void SendToHierarchy(string message, GameObject entity)
    {
        AddRemoveFaceEntityMessageArgs args = new AddRemoveFaceEntityMessageArgs { Entity = entity };
        for (Transform node = transform; node != null; node = node.parent)
        {
            node.SendMessage(message, args, SendMessageOptions.DontRequireReceiver);
        }
    }
}
