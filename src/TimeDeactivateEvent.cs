/*
 * Public Deactivate destroys the whole GameObject rather than disabling it.
 */
using UnityEngine;

public class TimeDeactivateEvent : MonoBehaviour
{
    public void Deactivate()
    {
        Destroy(gameObject);
    }
}
