/*
 * Drives a trash target that slides on screen when a skyscraper or floor drag starts and
 * highlights while the dragged item is near it. On release it either deletes the item with
 * particles and audio or sends the item back, then retreats. Its on-screen slot is computed once
 * in Start from a viewport fraction of viewportCamera plus an offset, at the starting depth, and
 * the starting position is the hidden spot. Handlers are attached only while the component is
 * enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrashScript : MonoBehaviour, IAudioVariable {
    public Camera viewportCamera = null;
    public GameObject normalState = null;
    public GameObject selectState = null;
    public ParticleSystem particleSys = null;
    public Vector2 viewportPercent;
    public Vector2 offset;

    private AudioVariableInfo _deleteObjectAudio = null;
    private AudioVariableInfo _moveSkyscraperAudio = null;
    /// <summary>
    /// The hidden spot is the starting position and the tween spot is the on-screen slot; both are
    /// filled in Start before any drag uses them.
    /// </summary>
    private Vector3 _hiddenPosition = Vector3.one;
    private Vector3 _tweenPosition = Vector2.one;


    #region IAudioVariable implementation

    public void registerAudioVariables(AudioVariableMasterList master) { 
        master.registerAudioVariable("Delete Object", ref _deleteObjectAudio, 0);
        master.registerAudioVariable("Move Skyscraper Audio", ref _moveSkyscraperAudio, 0);
    }
    #endregion


    #region unity methods

    void OnEnable()
    {
        MoveAndDeleteSkyscrapers.StartMovingSkyscraper += MoveAndDeleteSkyscrapers_StartMovingSkyscraper;
        MoveAndDeleteSkyscrapers.MovingSkyscraper += MoveAndDeleteSkyscrapers_MovingSkyscraper;
        MoveAndDeleteSkyscrapers.StopMovingSkyscraper += MoveAndDeleteSkyscrapers_StopMovingSkyscraper;

        // Floor drags reuse the skyscraper start handler, since both only bring the trash on
        // screen.
        SingleFloor.StartMovingFloor += MoveAndDeleteSkyscrapers_StartMovingSkyscraper;
        SingleFloor.MovingFloor += SingleFloor_MovingFloor;
        SingleFloor.StopMovingFloor += SingleFloor_StopMovingFloor;
    }

    void OnDisable()
    {
        MoveAndDeleteSkyscrapers.StartMovingSkyscraper -= MoveAndDeleteSkyscrapers_StartMovingSkyscraper;
        MoveAndDeleteSkyscrapers.MovingSkyscraper -= MoveAndDeleteSkyscrapers_MovingSkyscraper;
        MoveAndDeleteSkyscrapers.StopMovingSkyscraper -= MoveAndDeleteSkyscrapers_StopMovingSkyscraper;

        SingleFloor.StartMovingFloor -= MoveAndDeleteSkyscrapers_StartMovingSkyscraper;
        SingleFloor.MovingFloor -= SingleFloor_MovingFloor;
        SingleFloor.StopMovingFloor -= SingleFloor_StopMovingFloor;
    }

    private void MoveAndDeleteSkyscrapers_StartMovingSkyscraper()
    {
        // Kills any running move, such as a retreat, so that two tweens do not both drive the
        // position.
        transform.DOKill();
        transform.DOMove(_tweenPosition, 0.5f);
    }

    private void MoveAndDeleteSkyscrapers_MovingSkyscraper(Vector3 worldPosition)
    {
        // The slot lives in viewportCamera's world, so it is mapped through viewport space into
        // the main camera's world before being compared with the dragged position.
        Vector3 trashWorldPosition = Camera.main.ViewportToWorldPoint(viewportCamera.WorldToViewportPoint(_tweenPosition));

        // A squared distance under 10 means within about 3.16 world units; the floor handler uses
        // 5, which is about 2.24 units.
        if ((trashWorldPosition - worldPosition).sqrMagnitude < 10)
        {
            selectState.SetActive(true);
            normalState.SetActive(false);
        }
        else
        {
            selectState.SetActive(false);
            normalState.SetActive(true);
        }
    }

    private void MoveAndDeleteSkyscrapers_StopMovingSkyscraper(MoveAndDeleteSkyscrapers skyscraper, bool shouldTween, Vector3 worldPosition)
    {
        Vector3 trashWorldPosition = Camera.main.ViewportToWorldPoint(viewportCamera.WorldToViewportPoint(_tweenPosition));

        if ((trashWorldPosition - worldPosition).sqrMagnitude < 10)
        {
            // Removes the stored record, clears the building's generated objects, then destroys
            // the skyscraper itself.
            SkyscraperBuildingIndex.removeRecordAtIndex(skyscraper.serializeIndex, true);
            skyscraper.minatureBuildingDeserializer.clearGameObjects(skyscraper.gameObjectIndex);
            GameObject.Destroy(skyscraper.gameObject);

            particleSys.Play();

            if(_deleteObjectAudio != null)
                _deleteObjectAudio.pulseValue(1);

            transform.DOKill();
            // Retreats after a 0.5 s delay, while a missed drop retreats at once over 1 s.
            transform.DOMove(_hiddenPosition, 0.5f).SetDelay(0.5f);

            selectState.SetActive(false);
            normalState.SetActive(true);
            Amplitude.Instance.logEvent("Delete Building");
        }
        else
        {
            if(_moveSkyscraperAudio != null)
                _moveSkyscraperAudio.pulseValue(1);

            if(shouldTween)
            {
                // Only when shouldTween is set does the skyscraper bounce back to its original
                // parent position and play its particles.
                skyscraper.transform.DOMove(skyscraper.parentOriginalPosition, 0.5f).SetEase(Ease.OutBounce, 2);
                skyscraper.playParticlesCoroutine();
            }

            transform.DOKill();
            transform.DOMove(_hiddenPosition, 1f);
        }

    }


    private void SingleFloor_MovingFloor(Vector3 worldPosition)
    {
        Vector3 trashWorldPosition = Camera.main.ViewportToWorldPoint(viewportCamera.WorldToViewportPoint(_tweenPosition));

        if ((trashWorldPosition - worldPosition).sqrMagnitude < 5)
        {
            selectState.SetActive(true);
            normalState.SetActive(false);
        }
        else
        {
            selectState.SetActive(false);
            normalState.SetActive(true);
        }
    }


    private void SingleFloor_StopMovingFloor(SingleFloor floor, Vector3 touchPosition, bool floorShouldTweenBack, bool canDelete)
    {
        // Floor drops compare in viewport space instead: deletion needs canDelete, a horizontal
        // gap under 0.25 and a vertical gap under 0.1. A slot at (0.9, 0.1) and a touch at (0.7,
        // 0.15) give gaps of 0.2 and 0.05, so the floor is removed.
        Vector3 floorViewporterPosition = viewportCamera.WorldToViewportPoint(_tweenPosition);
        Vector3 touchViewportPosition = Camera.main.WorldToViewportPoint(touchPosition);
        Vector3 viewportDistance = floorViewporterPosition - touchViewportPosition;

        if ((canDelete) && Mathf.Abs(viewportDistance.x) < 0.25f && Mathf.Abs(viewportDistance.y) < 0.1f)
        {
            floor.RemoveSelf();
            particleSys.Play();
            
            if(_deleteObjectAudio != null)
                _deleteObjectAudio.pulseValue(1);

            transform.DOKill();
            transform.DOMove(_hiddenPosition, 0.5f).SetDelay(0.5f);

            selectState.SetActive(false);
            normalState.SetActive(true);
        }
        else
        {
            if (floorShouldTweenBack)
                floor.SnapBackToPosBeforePan();

            transform.DOKill();
            transform.DOMove(_hiddenPosition, 1f);
        }
    }


    void Start(){
        _hiddenPosition = transform.position;
        // Places the slot at viewportPercent of viewportCamera's view, using the starting z as the
        // viewport depth.
        _tweenPosition = viewportCamera.ViewportToWorldPoint(new Vector3(viewportPercent.x, viewportPercent.y, _hiddenPosition.z));
        // Adds the offset and cancels the z change: a slot at z 10 with a starting z of 0 gets -10
        // added, so it lands at z 0.
        _tweenPosition = _tweenPosition + new Vector3(offset.x, offset.y, _hiddenPosition.z - _tweenPosition.z);

        // In the Skyscraper scene, the trash is put back at its starting position 0.1 s after
        // Start.
        if(SceneManager.GetActiveScene().name == "Skyscraper")
            StartCoroutine(moveDumpsterAtStart());
    }    

    System.Collections.IEnumerator moveDumpsterAtStart(){
        yield return new WaitForSeconds(0.1f);
        gameObject.transform.position = _hiddenPosition;
    }



    #endregion

}
