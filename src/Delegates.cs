using UnityEngine;

public delegate void VoidCallback();

/// <summary>
/// Receives a loaded clip, or null when loading failed.
/// </summary>
public delegate void LoadCallback(AudioClip audioClip);

/// <summary>
/// Receives each sync frame of a FrameSync room.
/// </summary>
public delegate void FrameCallback(FrameSync.FrameEvent frameEvent);
