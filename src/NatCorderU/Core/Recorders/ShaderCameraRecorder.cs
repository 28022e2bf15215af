/*
 * Records a camera by rendering it into a temporary texture, then blitting through a shader
 * material that can fit the image to the recording's aspect and apply a gamma exponent. Each frame
 * is committed with the clock's timestamp.
 */
using System;
using UnityEngine;
using NatCorderU.Core.Clocks;

namespace NatCorderU.Core.Recorders {

	using Clocks;

	public sealed class ShaderCameraRecorder : CameraRecorder {

		#region --Client API--

		public ShaderCameraRecorder (Camera camera, VideoFormat videoFormat, IClock clock, bool preserveAspect, bool linear) : base(camera, videoFormat, clock) {
			this.preserveAspect = preserveAspect;
			this.material = new Material(Shader.Find("Hidden/NatCorder/ShaderCameraRecorder"));
			// In linear mode the exponent is 1/2.2, and otherwise 1 leaves colors unchanged.
			material.SetFloat("gamma", linear ? 0.45454545f : 1f);
		}

		public override void Dispose () {
			UnityEngine.Object.Destroy(material);
			base.Dispose();
		}
		#endregion


		#region --Operations--

		readonly Material material;
		readonly bool preserveAspect;

		protected override void RecordFrame () {
			// Blit the color and depth buffers to a temporary render texture using a material
			var sourceBuffer = RenderTexture.GetTemporary(Camera.pixelWidth, Camera.pixelHeight, 24);
			var targetTexture = Camera.targetTexture;
			Camera.targetTexture = sourceBuffer;
			Camera.Render();
			// Restores the camera's own target so its normal rendering is unaffected.
			Camera.targetTexture = targetTexture;
			var sourceRatio = (float)Format.width / Format.height;
			var targetRatio = Camera.aspect;
			// A 1280x720 recording from a square camera gives sourceRatio 1.78 against 1, so
			// aspect becomes (1.78, 1).
			var aspectRatio = sourceRatio > targetRatio ? new Vector2(sourceRatio / targetRatio, 1f) : new Vector2(1f, targetRatio / sourceRatio);
			material.SetVector("aspect", preserveAspect ? aspectRatio : Vector2.one);
			var renderBuffer = NatCorder.AcquireFrame();
			Graphics.Blit(sourceBuffer, renderBuffer, material);
			// Commit
			NatCorder.CommitFrame(renderBuffer, Clock.CurrentTimestamp);
			RenderTexture.ReleaseTemporary(sourceBuffer);
		}
		#endregion
	}
}
