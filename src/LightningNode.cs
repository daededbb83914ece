/*
 * A LightningNode is one end of a segment in a lightning tree. Constructing a node emits particles
 * along the segment from its parent, reports surface crossings to the container, and activates
 * targets it lands on. Iterate adds a continuing child and sometimes a branch. Each child has one
 * less Life, and branches also pay BranchCost. No child is made at life zero or below, so Life
 * bounds the tree depth. IterateChildren walks the tree depth first and iterates each node at most
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LightningNode
{
    public float Life;
    public int Iteration;
    public LightningNode Previous;
    public Vector2 Position;
    public CONTENT_FractalLightning Container;
    public List<LightningNode> Children = new List<LightningNode>();
    private bool Iterated;
    public int nodeDirection = 1;

    public LightningNode(CONTENT_FractalLightning container, LightningNode previous, Vector2 position, float life)
    {
        Container = container;
        Previous = previous;
        Position = position;
        Life = life;
        Iteration = previous == null ? 0 : previous.Iteration + 1;
        
        // y 0 acts as the surface. When a segment goes from y at or above 0 to below it, the
        // parent's position is reported as the tip. Otherwise a node above the surface with life
        // exactly 1 reports itself, since its continuing child would have life 0 and is never
        // made.
        if(previous != null && previous.Position.y >= 0 && position.y < 0)
        {            
            container.SetTipPos(previous.Position);
        }
        else if (life == 1 && position.y >= 0)
        {            
            container.SetTipPos(position);
        }                

        if(previous != null)
        {
            // The root has no parent, so there is no segment to draw.
            CreateRenderer();
        }

        // Only nodes below InteractMaxY test the targets.
        if (position.y < Container.InteractMaxY && Container.Targets != null)
        {
            foreach (var t in Container.Targets)
            {
                if (t != null && t.CheckOverlapping(Position))
                {
                    t.Activate();
                }
            }
        }
    }

    public void Iterate()
    {      
        // t is how far this node is through the bolt's life: with container Life 10 and node Life
        // 4, t is 0.6.
        var t = (Container.Life - Life) / Container.Life;

        // The branch, if any, is created before the main child, so it comes first in Children.
        if (Container.BranchChanceOverLife.EvaluateWithoutCurve(t) > UnityEngine.Random.value)
        {
            CreateChild(true);
        }

        CreateChild();
    }

    public void CreateRenderer()
    {
        var t = (Container.Life - Life) / Container.Life;
        var direction = (Previous.Position - Position);
        var dist = direction.magnitude;
        // The particle count grows with segment length: density 20 and length 0.5 give 10
        // particles. A count of 0 skips the loop, so sample never divides by zero.
        var particles = Mathf.RoundToInt(Container.ParticleDensityOverLife.EvaluateWithoutCurve(t) * dist);
        var life = Container.ParticleLifeOverLife.EvaluateWithoutCurve(t);

        for (int i = 0; i < particles; i++)
        {
            // Samples run from 1/particles to 1, so the last particle sits on this node and none
            // sits on the parent's position.
            var sample = (i + 1f) / particles;
            var pos = Vector2.Lerp(Previous.Position, Position, sample);

            // Positions are converted to local space when the system simulates locally, or the
            // particles would be placed twice transformed.
            if (Container.ParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                pos = Container.transform.worldToLocalMatrix.MultiplyPoint(pos);
            }

            ParticleSystem.Particle p = new ParticleSystem.Particle();
            p.startSize = Container.ParticleSizeOverLife.EvaluateWithoutCurve(t);
            p.velocity = Vector3.zero;
            p.position = new Vector3(pos.x, pos.y, 0);
            p.lifetime = life;
            p.startLifetime = life;


            // Alpha uses the curve-shaped Evaluate, while size, density and lifetime use the
            // straight EvaluateWithoutCurve.
            p.startColor = Container.Color.SetAlpha(Container.Color.a * Container.AlphaOverLife.Evaluate(t));
            Container.ParticleSystem.Emit(p);
        }


        var particlesGlow = Mathf.RoundToInt(Container.GlowParticleDensityOverLife.EvaluateWithoutCurve(t) * dist);
                
        for (int i = 0; i < particlesGlow; i++)
        {
            var sample = (i + 1f) / particlesGlow;
            var pos = Vector2.Lerp(Previous.Position, Position, sample);

            if (Container.GlowParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                pos = Container.transform.worldToLocalMatrix.MultiplyPoint(pos);
            }

            ParticleSystem.Particle p = new ParticleSystem.Particle();
            p.startSize = Container.ParticleGlowSizeOverLife.EvaluateWithoutCurve(t);
            p.velocity = Vector3.zero;
            p.position = new Vector3(pos.x, pos.y, 0);
            // Glow particles reuse the main particles' lifetime, so both layers fade out together.
            p.lifetime = life;
            p.startLifetime = life;

            p.startColor = Container.GlowColor.SetAlpha(Container.GlowColor.a * Container.AlphaOverLife.Evaluate(t));
            Container.GlowParticleSystem.Emit(p);
        }
    }

    /// <summary>
    /// remainingIterations is a depth budget. It drops by one only when this node iterates here,
    /// and the same value goes to every child, including ones just created. Example: a budget of 1
    /// on an already iterated root passes 1 to each child; a fresh child iterates, drops to 0 and
    /// stops. The result is true if this node or any reached descendant iterated.
    /// </summary>
    public bool IterateChildren(int remainingIterations = 1)
    {        
        var isStillIterating = false;

        if(!Iterated)
        {
            Iterated = true;
            isStillIterating = true;
            Iterate();
        }

        if(isStillIterating)
        {
            remainingIterations--;
        }

        if(remainingIterations > 0)
        {
            foreach(var node in Children)
            {
                if(node.IterateChildren(remainingIterations))
                {
                    isStillIterating = true;
                }
            }          
        }

        return isStillIterating;
    }

    public void CreateChild(bool isBranch = false)
    {
        float life = Life - 1f;

        if (isBranch)
        {
            // A branch loses extra life, so branches end sooner than the main channel.
            life -= Container.BranchCost.Random;
        }

        // Create child
        if (life > 0)
        {
            // The root starts at InitalAngle; other nodes continue the direction of the segment
            // from their parent.
            var angle = Previous == null ? Container.InitalAngle : (Position - Previous.Position).Angle();

            // Main angle             
            angle += Container.AngleRandom.RandomBasedAroundZero;
            // Pulling toward InitalAngle by a random fraction keeps the bolt trending down, or up
            // when branchDownwards is off, despite the random turns.
            angle = Mathf.LerpAngle(angle, Container.InitalAngle, Container.LerpToDownAmount.Random);
            var pos = Position + angle.AngleToVector() * Container.JumpDistance.Random;
            var node = new LightningNode(Container, this, pos, life);
            node.nodeDirection = nodeDirection;

            Children.Add(node);
        }
    }
}
