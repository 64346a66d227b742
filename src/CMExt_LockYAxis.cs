/*
 * Cinemachine extension that pins the camera's height. At the pipeline's Finalize stage it
 * replaces the Y of the state's raw position with YFixePosition, keeping the X and Z set by the
 * earlier stages.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Unity.Cinemachine;

[ExecuteAlways]
[SaveDuringPlay]
[AddComponentMenu("")]
public class CMExt_LockYAxis : CinemachineExtension
{    
    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
    {
        if (stage == CinemachineCore.Stage.Finalize)
        {
            var pos = state.RawPosition;
            pos.y = YFixePosition;
            state.RawPosition = pos;
        }
    }

    [Tooltip("Lock the camera's Y position to this value")]
    [SerializeField] private float YFixePosition = 10;
}
