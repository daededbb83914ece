// Stand-in for the MediaPlayerCtrl video player plug-in: no video files exist, so Load ends in ERROR; only what src/ calls.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    public delegate void VideoEnd();
    public delegate void VideoFirstFrameReady();

    public VideoEnd OnEnd;
    public VideoFirstFrameReady OnVideoFirstFrameReady;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;

    public MEDIAPLAYER_STATE GetCurrentState() { return state; }

    public Texture2D GetVideoTexture() { return null; }

    public void Load(string strFileName)
    {
        state = MEDIAPLAYER_STATE.ERROR;
        Debug.Log("MediaPlayerCtrl: cannot open " + strFileName);
    }
}
