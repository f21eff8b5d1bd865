// Stand-in for the iTween plug-in: MoveTo puts the object at the target position at once instead of tweening it.
using UnityEngine;

public class iTween
{
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        target.transform.position = position;
    }
}
