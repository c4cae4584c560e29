// Stand-in for iTween: MoveTo moves an object's position over game time. Not iTween's code.
using UnityEngine;
using DG.Tweening;

public class iTween
{
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        target.transform.DOMove(position, time);
    }
}
