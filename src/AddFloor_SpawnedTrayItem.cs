/*
 * Drags a tray item over the building to add a floor of its floorType. While it moves, it previews
 * an empty slot above the floor beneath it. On release it raises FloorAdded for the floor found
 * 0.4 units above its position, then tweens onto that floor's bottom edge and shrinks away; if no
 * floor is found it fades away.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class AddFloor_SpawnedTrayItem : SpawnedTrayItem
{
    public delegate void FloorAddedEvent(SingleFloor hitFloor, BuildingEnums.FloorType floorType, bool insertBefore);
    public static event FloorAddedEvent FloorAdded;
    private const float YOffsetLinecast = 0.4f;
	public BuildingEnums.FloorType floorType;

    protected override void TouchTransformer_TransformMoved(TouchTransformBehavior behavior) 
    {
        base.TouchTransformer_TransformMoved(behavior);

        bool directlyInsideEmpty;
        SingleFloor underThisFloor = BuildingGenerator.sharedInstance.floorAtWorldPosition(transform.position, out directlyInsideEmpty, 0.25f, null);

        // A floor within 0.25 units previews the slot one index above it. With no floor but the
        // item inside the preview slot itself, the preview stays shown.
        if (underThisFloor != null)
        {
            BuildingGenerator.sharedInstance.showEmptyFloor(underThisFloor.indexOfFloor + 1);
        }
        else if (!directlyInsideEmpty)
        {
            BuildingGenerator.sharedInstance.hideEmptyFloor();
        }
    }

    public override void ActionOnRelease()
    {
        BuildingGenerator.sharedInstance.hideEmptyFloor();

        Vector3 offset = new Vector3(0, YOffsetLinecast, 0);
        Vector3 pointAboveFloor = offset + this.transform.position;

        SingleFloor underThisFloor = BuildingGenerator.sharedInstance.floorUnderWorldPosition(pointAboveFloor, null);

        if (underThisFloor != null)
        {
            FloorCreation.anticipateFloorType = floorType;
            if (FloorAdded != null) FloorAdded(underThisFloor, floorType, true);

            _touchTransformer.enabled = false;

            // OnKill also fires after a normal completion, so this flag keeps FadeThenDestroy for
            // interrupted moves only.
            bool moveCompleted = false;
            transform.DOMove(underThisFloor.transform.position + (Vector3.down * underThisFloor.floorBounds.height / 2), 0.15f)
                .OnComplete(() => { moveCompleted = true; ShrinkThenDestroy(0.2f); })
                .OnKill(() => { if (!moveCompleted) FadeThenDestroy(); });
        }
        else
        {
            FadeThenDestroy();
        }
    }
}
