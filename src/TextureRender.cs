/*
 * Routes a particle camera's output into the UI. Start creates a screen-sized RenderTexture, makes
 * it both the target of the camera named "ParticleCamera" and the texture of the RawImage, then
 * starts four firework particle systems after 0.3 s. OnDestroy releases and destroys the
 * RenderTexture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextureRender : MonoBehaviour {

    public RawImage iawImage;
    private GameObject cameraObj;
    private RenderTexture renderTexture;


    void Start()
    {
        cameraObj = GameObject.Find("ParticleCamera");
        Camera particleCamera = cameraObj.GetComponent<Camera>();


        // The 16 is the depth buffer's bit count. The texture matches the current screen size at
        // Start and is not resized later.
        renderTexture = new RenderTexture(Screen.width, Screen.height, 16);
        renderTexture.isPowerOfTwo = true;
        renderTexture.antiAliasing = 1;
        renderTexture.filterMode = FilterMode.Trilinear;
        renderTexture.wrapMode = TextureWrapMode.Clamp;
        renderTexture.anisoLevel = 1;
        particleCamera.targetTexture = renderTexture;


        iawImage.texture = renderTexture;

        StartCoroutine(Play());


    }

    void OnDestroy()
    {
        if (renderTexture != null)
        {
            renderTexture.Release();
            Destroy(renderTexture);
        }
    }

    IEnumerator Play()
    {
        // A short delay before the fireworks play.
        yield return new WaitForSeconds(0.3f);

        GameObject p01 = cameraObj.FindChild("Firework01");
        p01.GetComponent<ParticleSystem>().Play();
        GameObject p02 = cameraObj.FindChild("Firework02");
        p02.GetComponent<ParticleSystem>().Play();
        GameObject p03 = cameraObj.FindChild("Firework03");
        p03.GetComponent<ParticleSystem>().Play();
        GameObject p04 = cameraObj.FindChild("Firework04");
        p04.GetComponent<ParticleSystem>().Play();
    }
}
