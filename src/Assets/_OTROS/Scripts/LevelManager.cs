/*
 * At scene start, scales scene cost to the current Unity quality level: it collects the audience
 * children under AudienceRoot, then removes some of them and, at the lowest levels, downgrades
 * lights, cameras and the CPU view. Fastest applies every reduction; Fast keeps the rendering path
 * and CPU camera, and the three higher levels only thin the audience.
 */
using UnityEngine;

public class LevelManager: MonoBehaviour
{
    /// <summary>
    /// Step for optimizeAudience: every jump-th audience child from index 0 is destroyed, so 1
    /// removes all of them, 2 half and 4 a quarter.
    /// </summary>
    private const int JUMP_FASTEST = 1;
    private const int JUMP_FAST = 1;
    private const int JUMP_SIMPLE = 2;
    private const int JUMP_GOOD = 2;
    private const int JUMP_BEAUTIFUL = 4;

    void Start()
    {                
		//This is an auxiliar object in the scene
        if (AudienceRoot != null)
        {
            // Only direct children are gathered; nested objects are removed with their parent.
            Transform audienceRocks = AudienceRoot.GetComponent<Transform>();

            audience = new Transform[audienceRocks.childCount];

            for (int i = 0; i < audience.Length; i++)
            {
                audience[i] = audienceRocks.GetChild(i);
            }
        }
        else
        {
            Debug.Log("No audience");
        }

        if (QualitySettings.currentLevel == QualityLevel.Fastest)
        {           
            this.optimizeLights();
            this.optimizeRenderingPath();
            this.optimizeAudience(JUMP_FASTEST);
            this.optimizeCameras();
        }
        else if (QualitySettings.currentLevel == QualityLevel.Fast)
        {
            this.optimizeLights();
            this.optimizeAudience(JUMP_FAST);
        }
        else if (QualitySettings.currentLevel == QualityLevel.Simple)
        {
            this.optimizeAudience(JUMP_SIMPLE);
        }
        else if (QualitySettings.currentLevel == QualityLevel.Good)
        {
            this.optimizeAudience(JUMP_GOOD);
        }
        else if (QualitySettings.currentLevel == QualityLevel.Beautiful)
        {
            this.optimizeAudience(JUMP_BEAUTIFUL);
        }

		Debug.Log("Level manager done!");
    }

    private void optimizeCameras()
    {
        // Turns off the CPU camera of a qualifying match control if the scene has one.
        QualifyingMatchControl control =  FindObjectOfType(typeof(QualifyingMatchControl)) as QualifyingMatchControl;

        if (control)
        {
            control.ShowCPUCamera = false;
        }
    }

    private void optimizeLights()
    {
        Light[] lights = FindObjectsOfType(typeof(Light)) as Light[];
        foreach (Light light in lights)
        {
            light.renderMode = LightRenderMode.ForceVertex; 
        }
    }

    private void optimizeRenderingPath()
    {
        Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        foreach (Camera cam in cameras)
        {
			cam.renderingPath = RenderingPath.VertexLit;

        }
    }

    /// <summary>
    /// For example, with 8 children and jump 4, indices 0 and 4 are destroyed. The AudienceRoot
    /// check avoids reading audience when Start found no root.
    /// </summary>
    private void optimizeAudience(int jump)
    {
        if (AudienceRoot)
        {
            for (int i = 0; i < audience.Length; i += jump)
            {
                Destroy(audience[i].gameObject);
            }
        }
    }

    public GameObject AudienceRoot;
    private Transform[] audience;
}
