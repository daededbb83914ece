/*
 * Turns a tray icon into a drag source. On pan start it spawns a copy of Prefab on the origin
 * layer and passes pan input to the copy's TouchTransformBehavior. Once the drag moves past
 * distanceTilOffOrigin, or the pan ends, the copy moves into the spawn camera's space and layer.
 * The gesture handlers run in the order OnPanStart, OnPan, OnPanComplete, and _onOrigin records
 * which phase the drag is in. The icon slides out by animateInDistance during the drag and tweens
 * back at the switch.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Layers;
using DG.Tweening;

public class TrayItem : MonoBehaviour {
    public delegate void DragTrayItemEvent();
    public static event DragTrayItemEvent DragTrayItem;

    [Layer]
    [Header("Layers")]
    public int originOnLayer = -1;
    [Layer]
    public int spawnOnLayer = -1;


    [Header("To Spawn On Drag Icon")]
    public GameObject Prefab;
    public Camera OriginCamera;
    public Camera SpawnCamera;

    [Header("Animation")]
    public float scaleByOnOrigin = 1.0f;
    public float scaleByOnSpawn = 1.0f;
    public float distanceTilOffOrigin = 2.0f;
    public float animateInDistance = 2.0f;
    public float animateInDuration = 0.5f;

    private Vector3 _originalScale;
    private Vector3 _originalPosition;

    private GameObject _spawned;
    private TouchTransformBehavior _touchBehavior;
    private Vector3 _originalSpawnPosition;
    private Vector3 _originalSpawnScale;
    private bool _onOrigin;

    private Sequence _sequence;

    void Awake() {
        _originalScale = transform.localScale;
        _originalPosition = transform.localPosition;

        // Out-of-range values, including the default -1, fall back to the named layers.
        if (originOnLayer < 0 || originOnLayer > 32) {
            originOnLayer = LayerMask.NameToLayer("UI");
        }

        if (spawnOnLayer < 0 || spawnOnLayer > 32) {
            spawnOnLayer = LayerMask.NameToLayer("Default");
        }
    }

    /// <summary>
    /// Pulses to 1.5× and back over 0.5 s in total.
    /// </summary>
    public void OnTap(TapGesture gesture) {
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOScale(_originalScale * 1.5f, 0.25f).SetEase(Ease.InOutSine));
        s.Append(transform.DOScale(_originalScale, 0.25f).SetEase(Ease.InOutSine));
    }

    /// <summary>
    /// Does nothing without a Prefab. The copy pulses at 1.5× its origin scale, and the tray's own
    /// tweens are killed before it slides aside so a running tap pulse or return slide cannot move
    /// it back.
    /// </summary>
    public void OnPanStart(SimplePanGesture gesture) {
        if (Prefab != null) {
            _onOrigin = true;
            _spawned = (GameObject)GameObject.Instantiate(Prefab, gesture.WorldTransformCenter, Quaternion.identity);
            _touchBehavior = _spawned.GetComponentInChildren<TouchTransformBehavior>();
            Daltevio.TBLayerUtils.setLayerRecursively(_spawned, originOnLayer);

            _originalSpawnPosition = gesture.WorldTransformCenter;
            _originalSpawnScale = _spawned.transform.localScale;
            _sequence = DOTween.Sequence();
            _sequence.Append(_spawned.transform.DOScale(_originalSpawnScale * scaleByOnOrigin * 1.5f, 0.2f).SetEase(Ease.InOutSine));
            _sequence.Append(_spawned.transform.DOScale(_originalSpawnScale * scaleByOnOrigin, 0.2f).SetEase(Ease.InOutSine));

            _touchBehavior.OnPanStartAtWorldPosition(gesture.PreviousWorldTransformCenter);


            DOTween.Kill(this.transform);

            Vector3 pos = this.transform.position;
            pos.x += animateInDistance;
            this.transform.position = pos;

            if (DragTrayItem != null) {
                DragTrayItem();
            }
        }
    }

    /// <summary>
    /// Runs once per drag because _onOrigin is cleared first. Passing the copy through screen space
    /// keeps it under the finger. With spawn size 10 and origin size 5 the ratio is 2, so scale and
    /// deltaToGo double at once to match on screen, then scale tweens to the spawn size.
    /// </summary>
    private void changeToSpawnLayer(Vector3 pos) {
        if (_onOrigin) {
            _onOrigin = false;
            float ratio = SpawnCamera.orthographicSize / OriginCamera.orthographicSize;

            // Killing the pulse stops it from overwriting the rescaled size.
            if (_sequence != null && _sequence.IsActive()) {
                _sequence.Kill();
            }

            _spawned.transform.position = SpawnCamera.ScreenToWorldPoint(OriginCamera.WorldToScreenPoint(_spawned.transform.position));

            _spawned.transform.localScale *= ratio;
            _spawned.transform.DOScale(_originalSpawnScale * scaleByOnSpawn, 0.35f).SetEase(Ease.InOutSine);

            _touchBehavior.deltaToGo *= ratio;

            Daltevio.TBLayerUtils.setLayerRecursively(_spawned, spawnOnLayer);


            transform.DOLocalMove(_originalPosition, animateInDuration);
        }
    }

    public void OnPan(SimplePanGesture gesture) {
        if (_spawned != null) {
            if (_onOrigin) {                
                var delta = gesture.WorldDeltaPosition;
                _touchBehavior.OnPanAtWorldDeltaPosition(delta);
                // Compares squared distances, so a threshold of 2 is checked against 4.
                if ((gesture.WorldTransformCenter - _originalSpawnPosition).sqrMagnitude > distanceTilOffOrigin * distanceTilOffOrigin) {
                    changeToSpawnLayer(gesture.WorldTransformCenter);
                }
            } else {
                _touchBehavior.SelectionBarOnPan(gesture, OriginCamera, SpawnCamera);
            }
        }
    }

    /// <summary>
    /// Forces the switch if the drag never left the origin, so even a short drag ends in spawn
    /// space.
    /// </summary>
    public void OnPanComplete(SimplePanGesture gesture) {
        if (_spawned != null) {
            changeToSpawnLayer(gesture.WorldTransformCenter);
            _touchBehavior.OnPanCompleteNoParameter();
        }
    }
}
