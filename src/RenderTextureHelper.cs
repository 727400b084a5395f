/*
 * Gives a camera a render target and publishes it under a string ID, so other code can fetch it
 * with GetTexture. Awake creates a texture only when the camera has none. OnDestroy releases only
 * the texture this component created, detaching it from the camera first, so a texture the camera
 * already had is exposed but left alone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RenderTexture 캡쳐&관리
/// </summary>
[RequireComponent(typeof(Camera))]
public class RenderTextureHelper : MonoBehaviour {

    private RenderTexture createdTexture;

    //Cached Instances
    public Texture Texture {
        get;
        private set;
    }

    #region Render Texture Field

    [SerializeField]
    private string ID;
    [SerializeField]
    private Camera targetCamera;
    [SerializeField]
    private RenderTextureFormat format;
    [SerializeField]
    [Header("Render Texture Option")]
    private int width = 512;
    [SerializeField]
    private int height = 512;
    [SerializeField]
    private int depth = 24;
    #endregion

    #region Static Interface

    /// <summary>
    /// Shared by all instances; the last Awake with a given ID replaces any earlier entry.
    /// </summary>
    static Dictionary<string, RenderTextureHelper> instances =
        new Dictionary<string, RenderTextureHelper>();

    public static Texture GetTexture(string targetID) {
        RenderTextureHelper instance = null;
        instances.TryGetValue(targetID, out instance);
        // An unknown ID returns null.
        return instance != null ? instance.Texture : null;
    }
    #endregion

    void Awake() {
        // Without a camera nothing is registered and Texture stays null.
        if (targetCamera == null) {
            return;
        }
        if (targetCamera.targetTexture == null) {
            createdTexture = CreateTexture();
            targetCamera.targetTexture = createdTexture;
        }

        Texture = targetCamera.targetTexture;
        if (!string.IsNullOrEmpty(ID)) {
            instances[ID] = this;
        }
    }

    void OnDestroy() {
        instances.Remove(ID);
        if (createdTexture != null) {
            if (targetCamera != null && targetCamera.targetTexture == createdTexture) {
                // Detaching before Release keeps the camera from rendering into a destroyed
                // texture.
                targetCamera.targetTexture = null;
            }
            createdTexture.Release();
            Destroy(createdTexture);
            createdTexture = null;
        }
    }

    #region Texture Builder

    RenderTexture CreateTexture() {
        return new RenderTexture(width, height, depth, format);
    }

    public void Rename(string newId) {
        // Refuses the new name silently if it is already registered, even by this instance;
        // otherwise it moves the registration.
        if (instances.ContainsKey(newId)) {
            return;
        }
        instances.Remove(ID);
        instances.Add(newId, this);
        ID = newId;
    }
    #endregion
}
