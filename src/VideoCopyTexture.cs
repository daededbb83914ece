/*
 * Each frame, shows a MediaPlayerCtrl's video texture on this object's material while the player
 * is playing or paused.
 */
using UnityEngine;

public class VideoCopyTexture : MonoBehaviour
{
    public MediaPlayerCtrl m_srcVideo;
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (m_srcVideo != null)
        {
            if (m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED || m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
            {
                // The material is only written when its texture differs from the player's current
                // one.
                if (m_srcVideo.GetVideoTexture() != null && transform.GetComponent<MeshRenderer>().material.mainTexture != m_srcVideo.GetVideoTexture())
                    transform.GetComponent<MeshRenderer>().material.mainTexture = m_srcVideo.GetVideoTexture();
            }
        }
    }

}
