using UnityEngine;

/// <summary>
/// A path whose nodes are its children, in order. After the last node it starts again from the first.
/// </summary>
public class PathRoot : MonoBehaviour
{
    private int m_CurrentNodeIndex = -1;

    /// <summary>
    /// The node reached last; null before the first MoveToNextNode or when the path has no node.
    /// </summary>
    public Transform CurrentNode
    {
        get { return (m_CurrentNodeIndex >= 0 && m_CurrentNodeIndex < transform.childCount) ? transform.GetChild(m_CurrentNodeIndex) : null; }
    }

    public void ResetPath()
    {
        m_CurrentNodeIndex = -1;
    }

    public void MoveToNextNode()
    {
        if (transform.childCount > 0)
        {
            m_CurrentNodeIndex = (m_CurrentNodeIndex + 1) % transform.childCount;
        }
    }
}
