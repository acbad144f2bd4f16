/*
 * Destroys its own GameObject whenever onAnimationFinished is called.
 */
using UnityEngine;

public class RemoveOnAnimationComplete : MonoBehaviour
{
    public void onAnimationFinished()
    {
        Destroy(gameObject);
    }
}
