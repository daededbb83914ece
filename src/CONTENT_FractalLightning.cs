/*
 * Grows a branching lightning bolt from LightningNode segments and draws it as particles.
 * CreateLightningAtRoot builds a root node, sets the background flash to full and runs the root's
 * first iteration at once. While shouldUpdate is set, Update then advances the node tree with a
 * depth budget of FrameInterateAmount per frame. It drops the root once a pass iterates no new
 * node. Nodes read this component's curves, colours and Targets, and report tip positions back
 * through SetTipPos, which raises LightningHit.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using System;

[RequireComponent(typeof(ParticleSystem))]
public class CONTENT_FractalLightning : MonoBehaviour
{
    public float Width = 5;
    public float Life = 10;
    public Color Color = Color.white;
    public Color GlowColor = Color.white;

    public SmoothDamp01 BackgroundFlashSmooth;

    [NonSerialized]
    public ParticleSystem ParticleSystem;

    public float InteractMaxY;

    [NonSerialized]
    public CONTENT_LightningTarget[] Targets;
    public GameObject TargetsObject;

    public RangeCurve ParticleGlowSizeOverLife;
    public bool shouldUpdate;
    public ParticleSystem GlowParticleSystem;

    // More particles = more dense lightning
    public RangeCurve GlowParticleDensityOverLife;
    public RangeCurve ParticleSizeOverLife;
    public RangeCurve ParticleDensityOverLife;
    public RangeCurve ParticleLifeOverLife;        
    public RangeCurve BranchChanceOverLife;

    public RangeCurve JumpDistance;
    public RangeCurve AngleRandom;

    public RangeCurve LerpToDownAmount;

    public RangeCurve AlphaOverLife;

    public bool branchDownwards = true;
    public RangeCurve BranchCost;

    public int FrameInterateAmount = 32;

    private LightningNode Root;
    private float _initialAngle = 270;

    public virtual float InitalAngle
    {
        get
        {
            return _initialAngle;
        }
    }

    public virtual void Awake()
    {
        ParticleSystem = GetComponent<ParticleSystem>();
        // 270 degrees points down and 90 points up, so the bolt starts in the branchDownwards
        // direction; child nodes are also pulled toward this angle.
        _initialAngle = branchDownwards ? 270 : 90;
    }
        
    public virtual void Start()
    {
        // Without TargetsObject, Targets stays null and nodes skip target checks.
        if(TargetsObject)
        {
            Targets = TargetsObject.GetComponentsInChildren<CONTENT_LightningTarget>();
        }
    }

    /// <summary>
    /// The empty default handler lets LightningHit be raised with no subscribers and no null check.
    /// </summary>
    public event LightningEvent LightningHit = (pos) => { }; 

    public delegate void LightningEvent(Vector2 pos);

    public virtual void Update()
    {
        if (shouldUpdate && Root != null) 
        {
            var hasUpdatedThisFrame = Root.IterateChildren(FrameInterateAmount);

            if(!hasUpdatedThisFrame)
            {
                // A false result means no node within the budget was newly iterated, so the tree
                // is finished and later frames do no work until the next bolt.
                Root = null;
            }
        }
    }

    // Outside code runs this function to spawn something
    public void CreateLightningAtRoot(Vector3 worldPosition)
    {
        // Passing false makes the root start at worldPosition as given, without clamping or
        // snapping to this object's line; the Vector3 argument loses its z on conversion.
        GenerateLightning(worldPosition, false);
    }

    private void GenerateLightning(Vector2 worldPosition, bool overridePosition = true)
    {
        // Example: with the object at x 0 and Width 5, x is clamped to -2.5..2.5 and y is set to
        // the object's y. The result is used only when overridePosition is true.
        var clampedx = Mathf.Clamp(worldPosition.x, transform.position.x - Width * 0.5f, transform.position.x + Width * 0.5f);
        var newPos = new Vector2(clampedx, transform.position.y);

        var root = new LightningNode(this, null, overridePosition ? newPos : worldPosition, Life);
        root.nodeDirection = branchDownwards ? 1 : -1;

        BackgroundFlashSmooth.Current = 1;

        // The first iteration runs now, so the first segments appear on the same frame the bolt is
        // created.
        root.IterateChildren();
        this.Root = root;
    }

    public void SetTipPos(Vector2 position)
    {
        LightningHit(position);
    }
}
