/*
 * Singleton whose Awake sets this object as the shared instance.
 */
using UnityEngine;

public class TakePhotoButton : MonoSingleton<TakePhotoButton>
{
    void Awake()
    {
        _instance = this;
    }
}
