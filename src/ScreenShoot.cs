/*
 * Renders objects into PNG icons. In Group mode, Start waits three seconds, then for each target
 * it hides every target, shows that one, and frames the two cameras around its mesh. It waits
 * briefly and saves the render texture under ScreenShots/Icon in the project's data folder, named
 * after the object. Near-black pixels become transparent, so the background drops out.
 * Context-menu entries rerun the sequence or save the current view under namePhoto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShoot : MonoBehaviour
{
    public enum State { Group, Alone }
    public State state;

    public float distance = 10f;
    public float height = 5f; // Distance from the object
    public float damping = 1f; // Camera smoothness

    public Transform[] targets;
    public string namePhoto;

    public Vector2 size = new Vector2(5f, 5f);

    public Camera renderCamera;
    public Camera camera2;

    public RenderTexture renderTexture;
    public float padding = 1.5f;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. Alone mode does nothing here.
    /// </summary>
    public IEnumerator Start()
    {
        if (state == State.Group)
        {
            yield return new WaitForSeconds(3);
            for (int i = 0; i < targets.Length; i++)
            {
                for (int j = 0; j < targets.Length; j++)
                {
                    targets[j].gameObject.SetActive(false);
                }

                SetCamera(targets[i]);
                // The short wait lets the cameras render with the new framing before the texture
                // is read.
                yield return new WaitForSeconds(.2f);
                Capture(targets[i]);
                yield return new WaitForSeconds(1f);
            }
            Debug.Log("Done");
        }
    }

    [ContextMenu("Capture")]
    public void StartCapture()
    {
        StartCoroutine(Start());
    }

    [ContextMenu("Capture Single By Name")]
    public void CaptureSingle()
    {
        Capture(namePhoto);
        Debug.Log("Done");
    }

    private void LateUpdate()
    {

    }

    /// <summary>
    /// Only targets with a MeshRenderer reframe the cameras; others are just shown. Orthographic
    /// size is the larger world extent times padding, so a mesh 2 wide and 4 tall with padding 1.5
    /// gets 6.
    /// </summary>
    private void SetCamera(Transform target)
    {
        target.gameObject.SetActive(true);
        Vector3 camPosition = target.position + new Vector3(0, height, -distance);

        if (target.GetComponent<MeshRenderer>() != null)
        {
            (Vector2, Vector2) bounds = GetBounds(target.GetComponent<MeshFilter>());
            Debug.Log(bounds);
            Vector3 pos = new Vector3((bounds.Item1.x + bounds.Item1.y) / 2, (bounds.Item2.x + bounds.Item2.y) / 2);
            Vector2 size = new Vector2((-bounds.Item1.x + bounds.Item1.y), (-bounds.Item2.x + bounds.Item2.y));
            camera2.transform.position = renderCamera.transform.position = pos + new Vector3(0, height, -distance);

            Debug.Log(size);
            float maxSize = Mathf.Max(size.x, size.y) * padding;

            camera2.orthographicSize = renderCamera.orthographicSize = maxSize;
        }
    }

    /// <summary>
    /// Returns the world-space x range and y range of the mesh's vertices, each as (min, max). A
    /// mesh with no vertices returns the starting extremes unchanged.
    /// </summary>
    public (Vector2, Vector2) GetBounds(MeshFilter meshFilter)      //کادر دور مش ها
    {
        // Starts at the largest and smallest floats, so any vertex moves both bounds.
        Vector2 x = new Vector2(float.MaxValue, float.MinValue), y = new Vector2(float.MaxValue, float.MinValue);
        var arrayPos = meshFilter.mesh.vertices;
        for (int i = 0; i < arrayPos.Length; i++)
        {
            Vector3 pos = meshFilter.transform.TransformPoint(arrayPos[i]);
            if (pos.x < x.x)
            {
                x.x = pos.x;
            }
            if (pos.x > x.y)
            {
                x.y = pos.x;
            }

            if (pos.y < y.x)
            {
                y.x = pos.y;
            }
            if (pos.y > y.y)
            {
                y.y = pos.y;
            }
        }
        return (x, y);
    }


    public void Capture(Transform target)
    {
        Capture(target.name);
    }

    public void Capture(string target)
    {
        Texture2D screenshot = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGBA32, false);
        // ReadPixels copies from RenderTexture.active, so the render texture must be made active
        // first; it is reset to null afterwards.
        RenderTexture.active = renderTexture;
        screenshot.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);

        Color[] pixels = screenshot.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            // Pixels with all three color channels below 0.05 become fully transparent.
            if (pixels[i].r < 0.05f && pixels[i].g < 0.05f && pixels[i].b < 0.05f)
            {
                pixels[i] = new Color(0, 0, 0, 0);
            }
        }

        screenshot.SetPixels(pixels);
        screenshot.Apply();

        RenderTexture.active = null;
        SaveTextureToFile(screenshot, Application.dataPath + "/ScreenShots/Icon/" + target + ".png");
        // The temporary texture is destroyed right away to free its memory.
        DestroyImmediate(screenshot);
    }

    private void SaveTextureToFile(Texture2D texture, string path)
    {
        byte[] bytes = texture.EncodeToPNG();
        // Any existing file is replaced. The folder must already exist, or WriteAllBytes throws.
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
        System.IO.File.WriteAllBytes(path, bytes);
        Debug.Log("Texture saved to: " + path);

    }
}
