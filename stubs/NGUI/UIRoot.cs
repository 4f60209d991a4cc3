// Stands in for NGUI's scene components UIRoot, UICamera, UIAnchor and UIGrid: their data only,
// there is no screen layout or input here.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
}
