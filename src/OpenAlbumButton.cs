/*
 * Singleton whose Awake stores this object as the shared instance.
 */
using UnityEngine;

public class OpenAlbumButton :MonoSingleton<OpenAlbumButton>
{
    void Awake()
    {
        _instance = this;
    }
}
