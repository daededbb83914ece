/*
 * Fires lightning strikes and the screen effects around them. Each triggerLightning call either
 * strikes a spire top of the current building top and runs particles along a path down to the
 * ground rod, or strikes the sky at a random spot above the spire. The current top arrives through
 * the BuildingTopChanged event, or from the manager when the matching building layer is enabled,
 * and from it the spire tops and up to two particle paths are rebuilt. A strike tweens the camera
 * background to the lightning color. Update then counts down lightningColorDuration before
 * tweening it back and stopping both lightning effects, and repeated strikes while the sky is dark
 * only reset that countdown.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A script for handling the logic in triggering, and coordinating Spire Top and Lightning Effect
/// </summary>
public class LightningController : MonoBehaviour, IAudioVariable
{
    public CONTENT_FractalLightning defaultLightning;
    [Header("default lighting Y pos offset w top floor y")]
    public Vector2 offsetRangeWithSpireTop;
    public Vector2 rangeXInWorld;

    [Space(8)]
    public CONTENT_FractalLightning spireLighting;
    [Range(0, 1)]
    public float probabilityHitSpireAndBuilding;

    public SpawnBuildingTopOnPan buildingTops;

    private Color inactiveColor = new Color(1,1,1,0);
    [Space(8)]
    public SpriteRenderer fullScreenGlow;
    public Vector2 glowDurationMinMax;
    [Header("Alpha of glow visual")]
    public Vector2 glowIntensityMinMax;
    public Vector2 glowLocalXMinMax;
    public Vector2 glowLocalYMinMax;
    [ReadOnly]
    public bool isBuildingTopVisible;

    [Space(7)]
    public Camera targetCamera;
    public Color colorWhenLightning;
    public float lightningColorDuration;

    [Space(8)]
    [Header("lightning path")]
    public Transform rodTop;
    public Transform rodBottom;

    /// <summary>
    /// Spire tops of the current building top; empty until a top is known. Indices 0 and 1 match
    /// the two path lists below.
    /// </summary>
    private SpireTop[] highestPointsOnSpire = new SpireTop[0];
    /// <summary>
    /// Path for spire top 0. lightningPathSectionsAlter holds the path for spire top 1 and stays
    /// empty unless exactly two tops exist.
    /// </summary>
    private List<LinearSection> lightningPathSections = new List<LinearSection>();
    private List<LinearSection> lightningPathSectionsAlter = new List<LinearSection>();

    public SpawnBuildingTopOnPan buildingTopsManager;
    [StateUUID]
    public int targetStateIndex;
    /// <summary>
    /// Background color to restore after the dark-sky period; it is sampled only when no restore
    /// tween is still running.
    /// </summary>
    private Color _colorBeforeLightning;
    private float _skyColorTimer;
    private bool _isDarkSkyEnabled;
    private ParticlePath _particlePath;
    private bool _didHitSpireLastTimeTriggerLightning;
    private Tweener _skyRestoreTween;
    /// <summary>
    /// False until the first strike, which is forced to hit the spire.
    /// </summary>
    private bool _hasStartedInteraction;

    private GameObject _currentTop;

    private AudioVariableInfo _defaultLightningAudio;
    private AudioVariableInfo _HitBuildingLightningAudio;


    public void Start()
    {
        fullScreenGlow.SetAlpha(0);
        _particlePath = GetComponent<ParticlePath>();
    }

    public void OnEnable()
    {
        // Each subscription here is removed in OnDisable, so the handlers stop firing while the
        // controller is disabled.
        OnRendererVisibleEvent.TargetVisiblityChanged += HandleTargetVisibilityEvent;
        BuildingLayer.BuildingLayerEnabled += HandleLayerEnabled;
        if (buildingTopsManager != null)
        {
            buildingTopsManager.BuildingTopChanged += BuildingTopsManager_BuildingTopChangedEvent;
        }
    }

    public void OnDisable()
    {
        OnRendererVisibleEvent.TargetVisiblityChanged -= HandleTargetVisibilityEvent;
        BuildingLayer.BuildingLayerEnabled -= HandleLayerEnabled;
        if (buildingTopsManager != null)
        {
            buildingTopsManager.BuildingTopChanged -= BuildingTopsManager_BuildingTopChangedEvent;
        }
    }

    public void registerAudioVariables(AudioVariableMasterList master)
    {
        master.registerAudioVariable("DefaultLightning", ref _defaultLightningAudio);
        master.registerAudioVariable("HitBuildingLightning", ref _HitBuildingLightningAudio);
    }

    private void BuildingTopsManager_BuildingTopChangedEvent(GameObject currentTop, bool byUser)
    {
        // The top is cached even when null, so HandleLayerEnabled can fall back to the manager's
        // current top later.
        _currentTop = currentTop;
        if (currentTop != null)
        {
            updateLightningPath(currentTop);
        }
    }

    private void updateLightningPath(GameObject buildingTop)
    {
        highestPointsOnSpire = buildingTop.GetComponentsInChildren<SpireTop>();
        if (highestPointsOnSpire.Length == 0)
        {
            Debug.LogError("No SpireTop found");
        }
        createLightningPathTowardsGround();
    }

    private void HandleLayerEnabled(int stateIndex)
    {
        if (stateIndex == targetStateIndex)
        {
            if (_currentTop == null)
            {
                // Falls back to the manager's top when no change event has been received yet.
                _currentTop = buildingTopsManager.currentTop;
            }
            if (_currentTop != null)
            {
                updateLightningPath(_currentTop);
            }
        }
    }

    /// <summary>
    ///     Triggers a spire top or normal lightning by random deciding by probability.
    /// </summary>
    public void triggerLightning()
    {
        // Example: with a probability of 0.3, a Random.value of 0.2 wins and 0.5 loses.
        bool hitBuildingProbWin = (Random.value < probabilityHitSpireAndBuilding) ? true : false;

        if (!_hasStartedInteraction)
        {
            _hasStartedInteraction = true;
            hitBuildingProbWin = true;
        }

        // A spire hit forces the next call to be a default strike, so spire hits never come twice
        // in a row. The first call hits the spire (forced), the second is a default strike, and
        // the third goes back to the random roll.
        if (_didHitSpireLastTimeTriggerLightning)
        {
            hitBuildingProbWin = false;
            _didHitSpireLastTimeTriggerLightning = false;
        } else
        {
            _didHitSpireLastTimeTriggerLightning = hitBuildingProbWin;
        }

        if (hitBuildingProbWin)
        {
            if (spireLighting != null)
                spireLighting.shouldUpdate = true;

            Vector3 pos = Vector3.zero;
            int currentPathIndex = 0;
            // One top is used directly, and with two tops one is picked at random, its index
            // choosing the matching path. With none or more than two, the strike lands at x 0 on
            // the top floor's height and path 0 is run, which was filled only for one or two tops.
            if (highestPointsOnSpire.Length == 1)
            {
                pos = highestPointsOnSpire[0].transform.position;
                currentPathIndex = 0;

            } else if (highestPointsOnSpire.Length == 2)
            {
                currentPathIndex = Random.Range(0, 2);
                pos = highestPointsOnSpire[currentPathIndex].transform.position;
            } else
            {
                pos = new Vector3(0, BuildingGenerator.sharedInstance.TopFloorWorldPositionY, 0);
            }

            spireLighting.transform.position = pos;
            spireLighting.CreateLightningAtRoot(spireLighting.transform.position);

            triggerFullscreenGlow();

            runLightningToGround(currentPathIndex);

            if (_HitBuildingLightningAudio != null)
            {
                _HitBuildingLightningAudio.pulseValue(1f);
            }
        }
        else
        {
            // Default strikes are drawn only while the building top is visible and has a spire top
            // to measure height from. The audio pulse below fires either way.
            if (isBuildingTopVisible && highestPointsOnSpire.Length > 0)
            {
                if (defaultLightning != null)
                    defaultLightning.shouldUpdate = true;
                float additionalOffset = Random.Range(this.offsetRangeWithSpireTop.x, this.offsetRangeWithSpireTop.y);
                float randomX = Random.Range(rangeXInWorld.x, rangeXInWorld.y);
                // Example: a spire top at y 10 and an offset range of (2, 4) place the root
                // between y 12 and 14.
                float y = highestPointsOnSpire[0].transform.position.y + additionalOffset;
                defaultLightning.transform.position = new Vector3(randomX, y, 0);
                defaultLightning.CreateLightningAtRoot(defaultLightning.transform.position);
            }

            if (_defaultLightningAudio != null)
            {
                _defaultLightningAudio.pulseValue(1f);
            }
        }

        if (!_isDarkSkyEnabled)
        {
            // While a restore tween is still running, the camera is between colors. The tween is
            // killed and the earlier saved color is kept instead of sampling the current one.
            if (_skyRestoreTween != null && _skyRestoreTween.IsActive())
                _skyRestoreTween.Kill();
            else
                _colorBeforeLightning = targetCamera.backgroundColor;
            targetCamera.DOColor(colorWhenLightning, 1);
            _isDarkSkyEnabled = true;
        }
        else
        {
            // The sky is already dark, so restarting the countdown extends the dark period from
            // this strike.
            _skyColorTimer = 0;
        }
    }

    private void runLightningToGround(int indexOfSpire)
    {
        // Only indices 0 and 1 have paths; any other index emits nothing.
        if (indexOfSpire == 0)
        {
            _particlePath.createParticlesOnPath(lightningPathSections);
        }
        else if (indexOfSpire == 1)
        {
            _particlePath.createParticlesOnPath(lightningPathSectionsAlter);
        }
    }


    /// <summary>
    /// This should be the currently highest building's Spire Top's particle path (through HasPath)
    /// </summary>
    private void createLightningPathTowardsGround()
    {
        // Both lists are cleared first so a new top never inherits sections from the previous one.
        // With zero or more than two tops, both stay empty.
        lightningPathSections.Clear();
        lightningPathSectionsAlter.Clear();

        if(highestPointsOnSpire != null && highestPointsOnSpire.Length > 0)
        {
            if (highestPointsOnSpire.Length == 1)
            {
                createPathForSpireTop(highestPointsOnSpire[0].gameObject, lightningPathSections);
            }
            else if(highestPointsOnSpire.Length == 2)
            {
                createPathForSpireTop(highestPointsOnSpire[0].gameObject, lightningPathSections);
                createPathForSpireTop(highestPointsOnSpire[1].gameObject, lightningPathSectionsAlter);
            }
        }
    }

    private void createPathForSpireTop(GameObject spireTipTop, List<LinearSection> listToFill)
    {
        // n spire points give n - 1 sections, and then four more are appended: tip to the top
        // floor's bounds max corner, straight down to ground level, across to the rod top, and
        // down the rod. For example, 3 points make 6 sections.
        List<Vector3> tapestrySpireTipPoints = spireTipTop.GetComponent<SpireTop>().currentPathPoints();
        if (tapestrySpireTipPoints.Count >= 2)
        {
            for (int i = 0; i < tapestrySpireTipPoints.Count - 1; i++)
            {
                LinearSection next = new LinearSection(tapestrySpireTipPoints[i], tapestrySpireTipPoints[i + 1]);
                listToFill.Add(next);
            }
        }
        else
        {
            // With fewer than two points the list is left empty and no ground segments are added.
            Debug.LogError("Lightning Path not yet defined for this top");
            return;
        }

        var top = BuildingGenerator.sharedInstance.lastFloor();
        Vector3 topFloorLandingArea = Vector3.zero;
        if (top != null)
        {
            // Without a last floor, the landing point stays at the world origin.
            topFloorLandingArea = top.floorBoundsWorld.max;
        }

        //  generate last set of points onto the floor
        // on floor: IMPORTANT assumptions about the spire tip pointing inward to center
        Vector3 lastSpireTipPointPos = tapestrySpireTipPoints[tapestrySpireTipPoints.Count - 1];
        LinearSection floorSec = new LinearSection(lastSpireTipPointPos, topFloorLandingArea);
        listToFill.Add(floorSec);

        // floor to ground: about X coordinate, from the rod
        Vector3 topFloorGroundLandingArea = new Vector3(topFloorLandingArea.x, BuildingGenerator.sharedInstance.GroundLevel.y, 0);
        LinearSection groundSec = new LinearSection(topFloorLandingArea, topFloorGroundLandingArea);
        listToFill.Add(groundSec);

        // in rod
        LinearSection rodSecTop = new LinearSection(topFloorGroundLandingArea, rodTop.position);
        listToFill.Add(rodSecTop);
        // rod
        LinearSection rodSec = new LinearSection(rodTop.position, rodBottom.position);
        listToFill.Add(rodSec);
    }

    private void triggerFullscreenGlow()
    {

        // The glow fades in over a random duration and then out over the same duration, so a 0.3 s
        // roll lasts 0.6 s in all. Alpha and local position are also rolled for each strike.
        float duration = Random.Range(glowDurationMinMax.x, glowDurationMinMax.y);
        float intensity = Random.Range(glowIntensityMinMax.x, glowIntensityMinMax.y);
        Color glowColor = new Color(1, 1, 1, intensity);

        float newLocalX = Random.Range(glowLocalXMinMax.x, glowLocalXMinMax.y);
        float newLocalY = Random.Range(glowLocalYMinMax.x, glowLocalYMinMax.y);

        fullScreenGlow.transform.localPosition = new Vector3(newLocalX, newLocalY, 0);

        fullScreenGlow.DOColor(glowColor, duration).OnComplete(() => {fullScreenGlow.DOColor(inactiveColor, duration); });
    }

    private void HandleTargetVisibilityEvent(GameObject target, bool becameVisible)
    {
        // Stores the flag from every visibility event, whichever target raised it.
        isBuildingTopVisible = becameVisible;
    }

    public void Update()
    {
        if (_isDarkSkyEnabled)
        {
            // The timer advances only while the sky is dark, and each new strike resets it to 0.
            if (_skyColorTimer < lightningColorDuration)
            {
                _skyColorTimer += Time.deltaTime;
            }
            else if (_skyColorTimer >= lightningColorDuration && targetCamera.backgroundColor != _colorBeforeLightning)
            {
                // Once the duration has passed and the background differs from the saved color,
                // the sky tweens back over 1.2 s and both lightning effects stop updating. If the
                // colors already match, the dark flag stays set.
                _skyColorTimer = 0;
                _isDarkSkyEnabled = false;
                _skyRestoreTween = targetCamera.DOColor(_colorBeforeLightning, 1.2f);

                if (spireLighting != null)
                    spireLighting.shouldUpdate = false;
                if (defaultLightning != null)
                    defaultLightning.shouldUpdate = false;
            }
        }
    }
}
