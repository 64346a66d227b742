/*
 * Interface with ride and unride callbacks; GetToRotateObject returns null unless overridden.
 */
using UnityEngine;

public interface IRider
{
    void OnRide();
    void OnUnRide();
    
    GameObject GetToRotateObject()
    {
        return null;
    }
}
