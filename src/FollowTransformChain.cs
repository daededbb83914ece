/*
 * Moves this object at a steady speed along straight segments between a list of transforms,
 * looping back to the first, and scales it in and out around each pass with a DOTween sequence.
 * Start measures the segments once. After that, each LateUpdate advances a distance within the
 * current segment and places the object between that segment's two endpoints at their current
 * world positions. Each loop waits a random delay before moving, and the scale sequence is rebuilt
 * at that same moment so that both start together.
 */
using UnityEngine;

using DG.Tweening;

public class FollowTransformChain : MonoBehaviour {
    
    [Header("Optionally start some percentage on the chain")]
    [Range(0f,1f)]
    public float initialPercentageOffset = 0f;
    [Header("Speed this transform travels at")]
    public float rate = 10f;
    [Header("Delay at start and every time it loops")]
    public float minDelay;
    
    public float maxDelay = 1f;
    
    [Header("List of transforms to interpolate between, must be more than 1")]
    public Transform[] transforms;
    
    float[] _distances;
    int _currentIndex = 0;
    float _currentDistance = 0f;
    
    float _delay = 0f;
    
    Vector3 _originalScale;
    [Header("Scale Animation")]
    public Vector3 scaleAtStartAndEnd = Vector3.zero;
    public float scaleDuration = 0.3f;
    
    Sequence _scaleSequence;
    
    float _totalDistance = 0f;
    Transform _transform;
    void Start () {
        _transform = transform;
        if (transforms != null && transforms.Length > 1) 
        {
            _distances = new float[transforms.Length - 1];
            
            for (int i = 1; i < transforms.Length; ++ i) {
                float distance = (transforms[i].position - transforms[i -1].position).magnitude; 
                _distances[i - 1] = distance;
                _totalDistance += distance;
            }
            
            // The offset is stored as a distance within segment 0, and the loop in LateUpdate
            // carries any excess into later segments.
            _currentDistance = initialPercentageOffset * _totalDistance;
            
            _originalScale = _transform.localScale;
            _transform.localScale = scaleAtStartAndEnd;
            setupAnimation();
        }
    }
    
    void setupAnimation ()
    {
        _delay = Random.Range(minDelay,maxDelay);
        float expectedDuration = _currentDistance / rate;
        _scaleSequence = DOTween.Sequence();
        _scaleSequence.AppendInterval(_delay);
        _scaleSequence.Append(transform.DOScale(_originalScale,scaleDuration).SetRecyclable(true));
        // The hold between growing and shrinking is the loop time minus both scale tweens. For a
        // 20-unit chain at rate 10 with 0.3 s tweens that is 1.4 s, less expectedDuration.
        _scaleSequence.AppendInterval((_totalDistance/rate) - scaleDuration*2 - expectedDuration);
        _scaleSequence.Append(transform.DOScale(scaleAtStartAndEnd,scaleDuration).SetRecyclable(true));
        _scaleSequence.SetRecyclable(true);
    }
    void LateUpdate () {
        if (_delay > 0) {
            _delay -= Time.deltaTime;
        }
        else {
            _currentDistance += rate * Time.deltaTime;
            
            // A while rather than an if lets one long frame cross several segments. Passing the
            // last segment wraps back to 0 and restarts the scale-in.
            while (_currentDistance > _distances[_currentIndex]) {
                _currentDistance -= _distances[_currentIndex];
                
                if (++_currentIndex >= _distances.Length) {
                    _currentIndex = 0;
                    
                    _transform.localScale = scaleAtStartAndEnd;
                    setupAnimation();
                }
            }
            
            float percentage = _currentDistance / (_distances[_currentIndex]);
            
            Vector3 forward = transforms[_currentIndex+1].position - transforms[_currentIndex].position;
            _transform.position = transforms[_currentIndex].position + forward * percentage;
        }
    }
}
