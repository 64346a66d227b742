// Stand-in for the Cinemachine package (not the package): each active virtual camera runs its extensions
// through the pipeline stages and places the scene's camera, as the brain does.
using System;
using System.Linq;
using UnityEngine;

namespace Unity.Cinemachine
{
    public sealed class SaveDuringPlayAttribute : Attribute { }

    public class CinemachineCore
    {
        public enum Stage { Body, Aim, Noise, Finalize }
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        internal void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
            => PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        void LateUpdate()
        {
            var state = new CameraState { RawPosition = transform.position };
            foreach (CinemachineCore.Stage stage in Enum.GetValues<CinemachineCore.Stage>())
            {
                foreach (CinemachineExtension extension in gameObject.Components.OfType<CinemachineExtension>())
                    extension.InvokePostPipelineStageCallback(this, stage, ref state, Time.fixedDeltaTime);
            }
            Camera camera = FindFirstObjectByType<Camera>();
            if (camera) camera.transform.position = state.RawPosition;
        }
    }

    /// <summary>A plain virtual camera for the host, placed by its own transform.</summary>
    public class CinemachineCamera : CinemachineVirtualCameraBase { }
}
