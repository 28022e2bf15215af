/*
 * Overlays masks on a tracked face through the ULS tracker plugin. Start initializes the tracker
 * with initCameraTexture as the preview callback. That callback sizes and rotates the preview
 * quad, calibrates the intrinsic matrix, fits both cameras' viewports and sets initDone. From then
 * on, each Update copies 30 tracked 2D points into the face mesh and a 3D pose into the anchor,
 * hiding both when no face is found. ChangeMask switches the face texture, 3D model, particles and
 * overlay by index.
 */
using UnityEngine;


class MaskScript : MonoBehaviour
{
    Matrix4x4 adjustMatrix;
    Matrix4x4 ARM;

    /// <summary>
    /// Sixty floats hold 30 interleaved x,y pairs, matching the 30 mesh vertices that Update
    /// writes.
    /// </summary>
    float[] _trackPoints = new float[60];
    float[] _scaleX = new float[1];
    float[] _scaleY = new float[1];
    float[] _scaleZ = new float[1];
    float[] _fovx = new float[1];
    float[] _fovy = new float[1];
    float[] _mtx = new float[16];
    Matrix4x4 transformationM = Matrix4x4.identity;

    [Range(1, 10000)]
    public float _focal_length = 5120.0f;
    /// <summary>
    /// A 3x3 row-major camera matrix, with focal lengths at indices 0 and 4 and the principal point
    /// at 2 and 5. initCameraTexture overwrites these from _focal_length and the preview size.
    /// </summary>
    float[] intrinsic_camera_matrix = { 5120.0f, 00.0f, 320f, 00.0f, 5120.0f, 240.0f, 0.0f, 0.0f, 1.0f };

    public GameObject faceMask;
    public GameObject beeParticles;
    public GameObject ladybugParticles;
    public GameObject[] masksModels;
    public Texture2D[] masksTextures;

    public GameObject beeOverlay;
    
    [SerializeField]
    Camera orthCamera;

    [SerializeField]
    Transform headTexturePlane;

    [SerializeField]
    GUITexture backgroundTexture;


    public GameObject _anchor2d;
    public GameObject _anchor3d;

    public Camera ARCamera;

    private Mesh _mesh = null;
    private Vector3[] _vertices = null;
    
    private Transform _helmet;
    private Vector3 _original_scale;

    private int currentMask;

    bool initDone = false;

    private GameManager gameManager;

    /// <summary>
    /// Reuses the face mask's mesh, or attaches an empty one. Update writes vertices 0 to 29, so
    /// the mesh needs at least 30 vertices.
    /// </summary>
    void createMesh()
    {
        _trackPoints = new float[60];

        MeshFilter headMesh = faceMask.GetComponent<MeshFilter>();
        _mesh = headMesh.mesh;
        if (_mesh == null)
        {
            _mesh = new Mesh();
            headMesh.mesh = _mesh;
        }

        _vertices = _mesh.vertices;
    }


    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        // The first child of the 3D anchor is the helmet. Its starting scale is kept as the base
        // that each frame's tracked scale multiplies.
        _helmet = _anchor3d.transform.GetChild(0);
        _original_scale = _helmet.transform.localScale;
        
        InitializeTrackerAndCheckKey();

        createMesh();

        Application.targetFrameRate = 60;
    }

    void InitializeTrackerAndCheckKey()
    {
        // The preview callback is assigned before the tracker initializes, so it is already set
        // when initialization runs.
        ULSTrackerForUnity.Plugins.OnPreviewStart = initCameraTexture;
        int status = ULSTrackerForUnity.Plugins.ULS_UnityTrackerInit();
        // A negative status is only logged. Update still does nothing until the preview callback
        // sets initDone.
        if (status < 0)
        {
            Debug.Log("Failed to initialize tracker.");
        }
        else
        {
            Debug.Log("Tracker initialization succeeded");
        }
    }


    public void ChangeMask(int maskIndex)
    {
        // Calling again with the current index changes nothing.
        if (currentMask != maskIndex)
        {
            // Index 3 shows the overlay, 1 shows the bee particles and 2 shows the ladybug
            // particles. All models are hidden before the selected one is shown. The analytics
            // label is 1-based, so index 2 is sent as "mask_3".
            if (maskIndex == 3)
            {
                beeOverlay.SetActive(true);
            }
            else
            {
                beeOverlay.SetActive(false);
            }

            if (maskIndex == 1)
            {
                beeParticles.SetActive(true);
            }
            else
            {
                beeParticles.SetActive(false);
            }


            if (maskIndex == 2)
            {
                ladybugParticles.SetActive(true);
            }
            else
            {
                ladybugParticles.SetActive(false);
            }
            
            foreach (GameObject mask in masksModels)
            {
                mask.SetActive(false);
            }

            faceMask.GetComponent<Renderer>().material.mainTexture = masksTextures[maskIndex];
            masksModels[maskIndex].SetActive(true);
            currentMask = maskIndex;
            Strobotnik.GUA.Analytics.gua.sendEventHit("masks","mask_shown", "mask_" + (maskIndex + 1).ToString());
        }
    }

    void initCameraTexture(Texture preview, int rotate)
    {
        int width = preview.width;
        int height = preview.height;

        GetComponent<Renderer>().material.mainTexture = preview;

        intrinsic_camera_matrix[0] = _focal_length;
        intrinsic_camera_matrix[4] = _focal_length;

        // Integer division, so a width of 640 gives 320 and a width of 481 gives 240.
        intrinsic_camera_matrix[2] = width / 2;
        intrinsic_camera_matrix[5] = height / 2;

        ULSTrackerForUnity.Plugins.ULS_UnityCalibration(intrinsic_camera_matrix, width, height, _fovx, _fovy);

        // The quad is scaled to the preview's pixel size and offset by half of it in x and y.
        transform.localScale = new Vector3(
            (float)width,
            (float)height,
            1.0f
            );

        transform.localPosition = new Vector3(
            (float)(width / 2),
            (float)(height / 2),
            1.0f
        );

        transform.parent.localPosition = new Vector3(0, 0, 0);


        // With the parent at the origin, TransformPoint of the negated local offset gives the
        // rotated shift that moves the quad's centre back onto the origin. z is then fixed at
        // 5000.
        transform.parent.transform.eulerAngles = new Vector3(0, 0, rotate + 180);

        transform.parent.localPosition = transform.parent.transform.TransformPoint(-transform.localPosition);
        transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, 5000);

        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {

            orthCamera.orthographicSize = (float)(height / 2);

            // For a 640x480 preview this is 1, so the AR camera spans the full width. A smaller
            // value narrows it and centres it horizontally.
            float new_width = (float)(width * 480) / (float)(height * 640);
            ARCamera.rect = new Rect((1.0f - new_width) * 0.5f, 0, new_width, 1);

            ARCamera.fieldOfView = _fovy[0];
        }
        else
        {
            // For a 640x480 preview, scale is 1.333 * 480 / 640 = 1, so new_height is 1 and the AR
            // camera fills the screen height. A larger scale gives a shorter, vertically centred
            // viewport.
            float scale = 1280.0f / 960.0f * (float)height / (float)width;
            float new_height = 1.0f / scale;

            orthCamera.orthographicSize = height / 2 * scale;
			ARCamera.rect = new Rect(0, (1.0f - new_height) * 0.5f, 1, new_height);

            ARCamera.fieldOfView = _fovy[0];
        }

        // This rotation about z by the preview angle is applied to every tracked pose in Update.
        adjustMatrix = Matrix4x4.TRS(new Vector3(0.0f, 0.0f, 0.0f),
                    Quaternion.Euler(0, 0, rotate),
                    new Vector3(1, 1, 1));

        initDone = true;
    }


    void Update()
    {
        // Nothing is tracked until the preview callback has calibrated the camera.
        if (initDone == false)
        {
            return;
        }
        
        backgroundTexture.texture = orthCamera.targetTexture;
        // A positive return is treated as a tracked face. Otherwise the mask and anchor are
        // hidden.
        if (ULSTrackerForUnity.Plugins.ULS_UnityGetPoints(_trackPoints) > 0)
        {
            ULSTrackerForUnity.Plugins.ULS_UnityGetTransform(_mtx, intrinsic_camera_matrix, null);
            
            // helmet root
            for (int i = 0; i < 16; i++)
            {
                // Unity's single-index setter is column-major (index = row + column * 4), so the
                // plugin's 16 floats are read in that order.
                transformationM[i] = _mtx[i];
            }

            ARM = adjustMatrix * transformationM;

            // helmet root
            ARUtils.SetTransformFromMatrix(_anchor3d.transform, ref ARM);
                        
            ULSTrackerForUnity.Plugins.ULS_UnityGetScale3D(_scaleX, _scaleY, _scaleZ);
            
            Vector3 newScale = new Vector3(_scaleX[0], _scaleY[0], _scaleZ[0]);
            // The tracked per-axis scale is multiplied component-wise by the helmet's original
            // scale.
            newScale.Scale(_original_scale);
            _helmet.transform.localScale = newScale;

            for (int i = 0; i < 30; ++i)
            {
                _vertices[i].x = _trackPoints[2 * i];
                _vertices[i].y = _trackPoints[2 * i + 1];
                _vertices[i].z = 0.0f;
            }
           
            // MarkDynamic hints that the mesh changes often. RecalculateBounds keeps culling in
            // line with the moved vertices.
            _mesh.MarkDynamic();
            _mesh.vertices = _vertices;
            _mesh.RecalculateBounds();

            faceMask.SetActive(true);
            _anchor3d.SetActive(true);
        }
        else
        {
            faceMask.SetActive(false);
            _anchor3d.SetActive(false);
        }
    }
}
