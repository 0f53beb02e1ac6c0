using UnityEngine;

public class SkyBoxController : MonoBehaviour
{
    public Material skyboxMaterial;

    // Start is called before the first frame update
    void Start()
    {

        // Assigned once at start; the empty Update does nothing.
        RenderSettings.skybox = skyboxMaterial;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
