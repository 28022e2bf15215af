// Stand-in for the ULS face tracker plug-in and its ARUtils helper: init always refuses (no activation key exists); a face is reported only when the host sets one.
using System;
using UnityEngine;

namespace ULSTrackerForUnity {
    public static class Plugins {
        public static Action<Texture, int> OnPreviewStart;
        static float[] points, matrix;
        static Vector3 scale;
        static Plugins() { Engine.OnReset += () => { points = null; OnPreviewStart = null; }; }

        // Host (tests only): the face the tracker sees next: 30 x,y points, its pose matrix and scale; null points = no face.
        public static void SetFace(float[] facePoints, Matrix4x4 pose, Vector3 faceScale) {
            points = facePoints;
            matrix = new float[16];
            for (int i = 0; i < 16; i++) matrix[i] = pose[i];
            scale = faceScale;
        }

        public static int ULS_UnityTrackerInit() {
            Debug.Log("ULSTracker: no activation key, tracker not started");
            return -1;
        }

        public static void ULS_UnityTrackerTerminate() { }

        public static void ULS_UnityCalibration(float[] intrinsic, int width, int height, float[] fovx, float[] fovy) {
            fovx[0] = (float)(Math.Atan(width / (2.0 * intrinsic[0])) * 360 / Math.PI);
            fovy[0] = (float)(Math.Atan(height / (2.0 * intrinsic[4])) * 360 / Math.PI);
        }

        public static int ULS_UnityGetPoints(float[] result) {
            if (points == null) return 0;
            Array.Copy(points, result, Math.Min(points.Length, result.Length));
            return points.Length / 2;
        }

        public static void ULS_UnityGetTransform(float[] result, float[] intrinsic, float[] distort) {
            if (points != null) Array.Copy(matrix, result, 16);
        }

        public static void ULS_UnityGetScale3D(float[] x, float[] y, float[] z) {
            x[0] = scale.x; y[0] = scale.y; z[0] = scale.z;
        }
    }
}

public static class ARUtils {
    public static void SetTransformFromMatrix(Transform t, ref Matrix4x4 m) {
        Vector3 x = m.GetColumn(0), y = m.GetColumn(1), z = m.GetColumn(2);
        t.localPosition = m.GetColumn(3);
        t.localRotation = Quaternion.LookRotation(z, y);
        t.localScale = new Vector3(x.magnitude, y.magnitude, z.magnitude);
    }
}
