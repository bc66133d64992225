/*
 * Disables its object after it has been active for timeDefaulDeactivate seconds, then zeroes the
 * timer so a reactivated copy waits the full time again.
 */
using UnityEngine;

public class TimeDeactivate : MonoBehaviour
{
    protected float timeDeactivate;
    [SerializeField]
    protected float timeDefaulDeactivate;
    // Update is called once per frame
    void Update()
    {
        timeDeactivate += Time.deltaTime;
        if (timeDeactivate >= timeDefaulDeactivate)
        {
            gameObject.SetActive(false);
            timeDeactivate = 0;
        }
    }
}
