using UnityEngine;


/// <summary>
/// Extended version of the MonoBehaviour class. If you want to use your own version or store some specific attributes in it
/// please just extend this class.
/// The MonoBehaviour extended is very usefull because the properties are "lazy initialized" which means the properties are
/// initialized only if they are used. In fact this will prevent useless component searches at startup because each
/// GameObject has a lot of Components. If all Components where searched at runtime the game would run run very slowly. With this class
/// MonoBehaviour you can ensure that only the needed components are searched.
/// </summary>
public class RENVINIXMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Each property caches its first lookup. A null result is looked up again on every access, and
    /// so is a destroyed component, since it compares equal to null.
    /// </summary>
    GameObject gameObjectRENVINIX;
    Transform transformRENVINIX;
    Animation animationRENVINIX;
    Renderer rendererRENVINIX;
    MeshFilter meshFilterRENVINIX;
    Collider colliderRENVINIX;
    Camera mainCameraRENVINIX;
    Transform mainCameraTransformRENVINIX;
    Rigidbody rigidbodyRENVINIX;
    AudioSource audioRENVINIX;
    Mesh meshRENVINIX;
    UILabel labelRENVINIX;

    /// <summary>
    /// The transform representing local coordinates of the GameObject
    /// </summary>
    /// <value>Local Transform</value>
    public Transform TransformRENVINIX
    {
        get
        {
            if (transformRENVINIX == null)
                transformRENVINIX = base.transform;
            return transformRENVINIX;
        }
    }
    /// <summary>
    /// The Animation Component of the GameObject
    /// </summary>
    /// <value>Animation Component</value>
    public Animation AnimationRENVINIX
    {
        get
        {
            if (animationRENVINIX == null)
                animationRENVINIX = base.animation;
            return animationRENVINIX;
        }
    }

    /// <summary>
    /// The Rendering Component of the GameObject
    /// </summary>
    /// <value>The Renderer Component</value>
    public Renderer RendererRENVINIX
    {
        get
        {
            if (rendererRENVINIX == null)
                rendererRENVINIX = base.renderer;
            return rendererRENVINIX;
        }
    }

    /// <summary>
    /// The MeshFilter Component of the GameObject
    /// </summary>
    /// <value>The MeshFilter Component</value>
    public MeshFilter MeshFilterRENVINIX
    {
        get
        {
            if (meshFilterRENVINIX == null)
            {
                meshFilterRENVINIX = GetComponent<MeshFilter>();
            }
            return meshFilterRENVINIX;
        }
    }
    /// <summary>
    /// Access to the collider component of the GameObject
    /// </summary>
    /// <value>A collider component</value>
    public Collider ColliderRENVINIX
    {
        get
        {
            if (colliderRENVINIX == null)
            {
                colliderRENVINIX = base.collider;
            }
            return colliderRENVINIX;
        }
    }
    /// <summary>
    /// Access to the GameObject class itself
    /// </summary>
    /// <value>GameObject</value>
    public GameObject GameObjectRENVINIX
    {
        get
        {
            if (gameObjectRENVINIX == null)
            {
                gameObjectRENVINIX = base.gameObject;
            }
            return gameObjectRENVINIX;
        }
    }

    /// <summary>
    /// Access to the Main Camera in the Scene. Please note that only one main camera is supported. 
    /// </summary>
    /// <value>Main Camera GameObject</value>
    public Camera MainCameraRENVINIX
    {
        get
        {
            if (mainCameraRENVINIX == null)
            {
                // Cached once found, so the same camera is returned even if another becomes main
                // later, until this one is destroyed.
                mainCameraRENVINIX = Camera.mainCamera;
            }
            return mainCameraRENVINIX;
        }
    }

    /// <summary>
    /// The transform representing the local coordinates of the Main Camera
    /// </summary>
    /// <value>Transform of Main Camera</value>
    public Transform MainCameraTransformRENVINIX
    {
        get
        {
            if (mainCameraTransformRENVINIX == null)
            {
                // Stays null while there is no main camera, and the lookup is retried on the next
                // access.
                mainCameraTransformRENVINIX = (MainCameraRENVINIX ? MainCameraRENVINIX.transform : null);
            }
            return mainCameraTransformRENVINIX;
        }
    }

    /// <summary>
    /// Access to the Rigidbody component of the GameObject.
    /// </summary>
    /// <value>Rigidbody of the GameObject</value>
    public Rigidbody RigidbodyRENVINIX
    {
        get
        {
            if (rigidbodyRENVINIX == null)
            {
                rigidbodyRENVINIX = base.rigidbody;
            }
            return rigidbodyRENVINIX;
        }
    }

    /// <summary>
    /// Access to the audio source of the GameObject.
    /// </summary>
    /// <value>Audio Source of the GameObject</value>
    public AudioSource AudioRENVINIX
    {
        get
        {
            if (audioRENVINIX == null)
            {
                audioRENVINIX = base.audio;
            }
            return audioRENVINIX;
        }
    }

    /// <summary>
    /// Access to the Mesh of the laoded model with its MeshFilter. If you want to draw you probably want to access this property.
    /// </summary>
    /// <value>Mesh component</value>
    public virtual Mesh MeshRENVINIX
    {
        get
        {
            if (meshRENVINIX == null)
            {
                // In play mode this uses the per-object mesh instance, so edits leave the shared
                // asset unchanged. In the editor it uses sharedMesh, since reading mesh outside
                // play mode creates a copy.
                if (Application.isPlaying)
                {
                    if (MeshFilterRENVINIX != null)
                    {
                        // A mesh whose vertices cannot be read is replaced by an empty one, so its
                        // geometry is dropped before anything writes to it.
                        if (MeshFilterRENVINIX.mesh == null || !MeshFilterRENVINIX.mesh.isReadable)
                        {
                            MeshFilterRENVINIX.mesh = new Mesh();
                        }
                    }
                    // Needs a MeshFilter on the GameObject. Without one, this dereference throws.
                    meshRENVINIX = MeshFilterRENVINIX.mesh;
                }
                else
                {
                    if (MeshFilterRENVINIX != null)
                    {
                        if (MeshFilterRENVINIX.sharedMesh == null)
                        {
                            MeshFilterRENVINIX.sharedMesh = new Mesh();
                        }
                    }
                    meshRENVINIX = MeshFilterRENVINIX.sharedMesh;
                }
            }

            return meshRENVINIX;
        }

        set
        {
            // Follows the same play and edit split as the getter.
            if (Application.isPlaying)
            {
                MeshFilterRENVINIX.mesh = value;
            }
            else
            {
                MeshFilterRENVINIX.sharedMesh = value;
            }
        }

    }

    /// <summary>
    /// Looks up the NGUI label on this GameObject, cached like the other properties.
    /// </summary>
    public UILabel LabelRENVINIX
    {
        get
        {
            if (labelRENVINIX == null)
            {
                labelRENVINIX = GetComponent<UILabel>();
            }

            return labelRENVINIX;
        }
    }
}
