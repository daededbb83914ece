/*
 * Tints groups of vertex-colored meshes with a randomly chosen color pattern, then fades them back
 * off. Start makes the random-layout meshes transparent white at once. Each setRandomPattern call
 * picks a pattern and starts fade coroutines for the group list matching its layout. Update counts
 * lightsAllOnDuration from that call and then fades the random-layout meshes to transparent white
 * again; only the random-layout groups are touched by the start and end resets.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

public class GridColorPattern : MonoBehaviour
{
    public enum LayoutPattern{ Horizontal, Vertical, Random };

    //X Y pairs are the targeted color, with Transparent meaning nothing needed for X Y
    [System.Serializable]
    public class ColorPattern
    {
        /// <summary>
        /// Picks which group list the colors apply to.
        /// </summary>
        public LayoutPattern layout;
        /// <summary>
        /// Index i colors group i; for horizontal and vertical layouts, black leaves that group
        /// unchanged.
        /// </summary>
        public Color[] colors;

        public ColorPattern(LayoutPattern _layout, Color[] _colors)
        {
            layout = _layout;
            colors = _colors;
        }
    }

    //Vertical: there are 3 sections need to go thru each section, each section has 0 - 3 buildings
    //Horizontal: 0 is top - 3 is bottom, need to go thru each section, each section has multiple meshes
    //Random: You don't need to go thru any section, there are many many many mesh all at once
    [System.Serializable]
    public class MeshGroup
    {
        public VertexColorPaint[] meshesInGroup;
    }

    public ColorPattern[] patterns;
    
    [Header("Sections when the pattern is Horizontal")]
    public MeshGroup[] horizontalPatternGroups;
    [Header("Sections when the pattern is Vertical")]
    public MeshGroup[] verticalPatternGroups;
    /// <summary>
    /// In the random layout each group gets its own random color from the pattern.
    /// </summary>
    [Header("Every mesh will be its own pattern group in this case")]
    public MeshGroup[] randomPatternGroups;


    public bool fadeAfterDuration = true;
    [HideUnlessAttribute("fadeAfterDuration", false)]
    public float lightsAllOnDuration = 5f;

    /// <summary>
    /// True from a setRandomPattern call until Update switches the lights off.
    /// </summary>
    bool _hasActivePattern;
    float _timer;

    public void Start()
    {
        for (int i = 0; i < randomPatternGroups.Length; i++)
        {
            setColorForMeshes(randomPatternGroups[i].meshesInGroup, new Color(1f, 1f, 1f, 0f), false);
        }
    }
    public void setRandomPattern(float animateDuration = 0.5f)
    {
        // Checks only this object's own active flag, not its parents.
        if (!gameObject.activeSelf)

            return;

        // A new pattern restarts the on-time.
        _hasActivePattern = true;
        _timer = 0f;

        ColorPattern selectedPattern = patterns.RandomlySelectValue();

        if (selectedPattern.layout == LayoutPattern.Horizontal)
        {
            for (int i = 0; i < horizontalPatternGroups.Length; i ++)
            {
                Color targetColor = Color.black;
                // Groups past the end of the color list get a random color from it; e.g. 4 groups
                // and 3 colors give group 3 a random one.
                if (i < selectedPattern.colors.Length)
                {
                    targetColor = selectedPattern.colors[i];
                }
                else
                {
                    targetColor = selectedPattern.colors.RandomlySelectValue();
                }

                //don't do anything if the color is black
                if (targetColor != Color.black)
                {
                    setColorForMeshes(horizontalPatternGroups[i].meshesInGroup, targetColor, true, animateDuration);
                }
            }
        }
        else if (selectedPattern.layout == LayoutPattern.Vertical)
        {
            for (int i = 0; i < verticalPatternGroups.Length; i++)
            {
                Color targetColor = Color.black;
                if (i < selectedPattern.colors.Length)
                {
                    targetColor = selectedPattern.colors[i];
                }
                else
                {
                    targetColor = selectedPattern.colors.RandomlySelectValue();
                }

                if (targetColor != Color.black)
                {
                    setColorForMeshes(verticalPatternGroups[i].meshesInGroup, targetColor, true, animateDuration);
                }
            }
        }
        else if (selectedPattern.layout == LayoutPattern.Random)
        {
            // Here black is not skipped.
            for (int i = 0; i < randomPatternGroups.Length; i++)
            {

                Color targetColor = selectedPattern.colors.RandomlySelectValue();

                setColorForMeshes(randomPatternGroups[i].meshesInGroup, targetColor, true, animateDuration);
            }
        }
    }

    /// <summary>
    /// Without fade the tint is set at once; fades start only while active, since coroutines need
    /// an active object.
    /// </summary>
    void setColorForMeshes(VertexColorPaint[] meshes, Color targetColor, bool useFade = true, float animateDuration = 0.5f)
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            if (meshes[i] != null)
            {
                if(useFade == false)
                {
                    meshes[i].tintColor = targetColor;
                }
                else if (gameObject.activeSelf)
                {
                    StartCoroutine(AnimateTintColor(meshes[i], targetColor, animateDuration));
                }
            }
        }
    }
    /// <summary>
    /// Each frame blends from the mesh's current tint rather than the starting one, so most of the
    /// change happens early; repeated calls can run several of these on one mesh at once.
    /// </summary>
    IEnumerator AnimateTintColor(VertexColorPaint mesh, Color targetColor, float duration)
    {
        float t = 0;
        while (t < duration)        {

            t += Time.deltaTime;
            float lerp = t.Remap(0, duration, 0, 1);
            Color col = Color.Lerp(mesh.tintColor, targetColor, lerp);
            mesh.tintColor = col;

            // One blend step per frame.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Fades only the random-layout groups to transparent white.
    /// </summary>
    void setAllOff()
    {
        for (int i = 0; i < randomPatternGroups.Length; i++)
        {
            setColorForMeshes(randomPatternGroups[i].meshesInGroup, new Color(1f, 1f, 1f, 0f), true);
        }
    }
    public void Update()
    {
        if (fadeAfterDuration)
        {
            // Example: with 5 s, the lights fade out on the first frame after 5 s of accumulated
            // time.
            if (_hasActivePattern && _timer < lightsAllOnDuration)
            {
                _timer += Time.deltaTime;
            }
            else if (_timer >= lightsAllOnDuration)
            {
                _timer = 0f;
                _hasActivePattern = false;
                setAllOff();
            }
        }

    }
}
