using UnityEngine;

/// <summary>
/// Scene objects of a process that the tabs reach through IProcessController.GetMiscellaneous. The
/// tabs slide the camera's viewport and enable or disable the camera.
/// </summary>
[System.Serializable]
public class ProcessMiscellaneous
{
    public Camera camera;
}
