// Stand-in for the iTween animation plug-in: no animation runs. MoveTo puts the object at its
// target at once; a punch ends where it began, so PunchScale and PunchPosition leave it as it is.
using UnityEngine;

public static class iTween
{
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        target.transform.position = position;
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time) { }

    public static void PunchPosition(GameObject target, Vector3 amount, float time) { }
}
