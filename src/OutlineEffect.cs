using UnityEngine;

public class OutlineEffect : MonoBehaviour
{
    public void Outline()
    {

    }

    public void UnOutline()
    {

    }
}
