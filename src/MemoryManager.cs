/*
 * Keeps a list of handlers that release assets and runs them, followed by Unity's own unused-asset
 * unload, on demand or when the platform reports low memory. Init subscribes to the low-memory
 * event, and each extra call adds another subscription.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class MemoryManager
{
    static private List<IMemoryHandler> handlers = new List<IMemoryHandler>();
    static private Application.LowMemoryCallback cnx;

    public static void Init()
    {
        Application.lowMemory += OnLowMemory;
    }

    private static void OnLowMemory()
    {
        UnloadAll(true);
    }

    public static void Add(IMemoryHandler handler)
    {
        handlers.Add(handler);
    }

    public static void Remove(IMemoryHandler handler)
    {
        handlers.Remove(handler);
    }

    public static void UnloadAll(bool deep = false)
    {
        // Does nothing outside play mode.
        if (!Application.isPlaying)
            return;

        // Handlers must not call Add or Remove during this loop, since changing a List while
        // enumerating it throws.
        foreach (var handler in handlers)
        {
            handler.UnloadUnusedAssets();
        }

        Resources.UnloadUnusedAssets();

        // Low-memory calls pass deep, which also forces a garbage collection.
        if (deep)
            GC.Collect();
    }
}
