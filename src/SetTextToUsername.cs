/*
 * Shows the dashboard username on a text mesh, or defaultText when it is null or empty, and widens
 * a flag to fit it. Only when the text width plus textBuffer exceeds the flag's width does it
 * scale the flag on X by their ratio and recentre the text on the flag.
 */
using UnityEngine;

public class SetTextToUsername : MonoBehaviour
{
    public TextMesh textMesh;
    public MeshRenderer flagMesh;
    public float textBuffer = 1f;
    public string defaultText = "Daltevio";

    // Use this for initialization
    void Start()
    {

        if (textMesh != null && flagMesh != null)
        {
            string username = External.DashboardGetUsername();

            if (username != null && username != string.Empty)
            {
                textMesh.text = username;
            }
            else
            {
                textMesh.text = defaultText;
            }
            float meshWith = textMesh.GetComponent<MeshRenderer>().bounds.size.x;
            float flagSpriteWidth = flagMesh.bounds.size.x;

            if (meshWith + textBuffer > flagSpriteWidth)
            {
                float adjustedFlagWidth = meshWith + textBuffer;
                // Example: text 4 wide, buffer 1 and flag 3 wide give a ratio of 5/3, so the X
                // scale grows by about 1.67.
                float ratio = (adjustedFlagWidth) / flagSpriteWidth;

                Vector3 prevScale = flagMesh.gameObject.transform.localScale;

                flagMesh.gameObject.transform.localScale = new Vector3(prevScale.x * ratio, prevScale.y, prevScale.z);

                Vector3 prevFlagPos = textMesh.gameObject.transform.position;
                textMesh.gameObject.transform.position = new Vector3(flagMesh.bounds.center.x, prevFlagPos.y, prevFlagPos.z);
            }
        }
    }
}
