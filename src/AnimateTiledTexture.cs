using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Cycles a rows x columns sprite sheet by shifting the texture offset. It changes sharedMaterial,
/// so every renderer using this material animates in step.
/// </summary>
class AnimateTiledTexture : MonoBehaviour
{
    int index = 0;
    public int columns = 2;                    //Number of columns in the image
    public int rows = 2;                       //Number of rows in the image
    public float framesPerSecond = 10f;    //The speed our animation runs in frames per second.

    void Start()
    {
        StartCoroutine(updateTiling());        //Begin animation in co-routine        

        //Calculate tile size
        Vector2 size = new Vector2(1f / columns, 1f / rows);

        //Set the tile size
        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", size);

    }

    IEnumerator updateTiling()
    {
        //animate between the frames
        while (true)
        {
            //Move to the next index
            index++;
            // Wraps after the last tile. With 2 columns, index 3 gives offset (1.5 - 1, 1 / 2) =
            // (0.5, 0.5).
            if (index >= rows * columns)
                index = 0;

            //Split into x and y indexes 
            Vector2 offset = new Vector2((float)index / columns - (index / columns),       //x index 
                                         (float)(index / columns) / rows);                  //y index

            //Apply this texture offset to shift the texture
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset ("_MainTex", offset);
            yield return new WaitForSeconds(1f / framesPerSecond);
        }
    }
}
