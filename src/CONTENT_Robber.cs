/*
 * Each tap, when no run is in progress, sends the robber along the next waypoint path for 3 s.
 * Sometimes a superhero flies across and carries it off; otherwise a cop may trail it along the
 * same path. canStartNewPath blocks new runs until the callback ending the current run clears it.
 * Waypoints are read from their transforms once, on the first tap.
 */
using UnityEngine;
using DG.Tweening;

public class CONTENT_Robber : TopperTapAction, IAudioVariable
{
    public GameObject robber;
    public Animator robberAnimator;
    public Transform superhero;
    public Transform cop;
    
	private bool hasSetPoints;
    private int index;

	private bool canStartNewPath = true;

	public int superheroFrequency = 7;
	public int copFrequency = 5;
	public float copDelay=0.5f;

	private AudioVariableInfo _topRobberAudio;
	private AudioVariableInfo _superheroAnnounceAudio;
	private AudioVariableInfo _copAnnounceAudio;

	[System.Serializable]
	public class WayPointPath
	{
		public Transform[] pointTransforms;
		[HideInInspector]
		public Vector3[] wayPoints;
		public int superheroDirection = 1;

		public WayPointPath(Transform[] points)
		{
			this.pointTransforms = points;
		}

		public void calculatePoints()
		{
			// Array.Resize allocates the array when it is null, so wayPoints always matches
			// pointTransforms in length.
			System.Array.Resize<Vector3>(ref wayPoints, pointTransforms.Length);
			for (int i = 0; i < wayPoints.Length; i++)
			{
				wayPoints[i] = pointTransforms[i].position;
			}
		}
	}
	public WayPointPath[] paths;

	public void registerAudioVariables(AudioVariableMasterList master)
	{
		master.registerAudioVariable("Building Top Robber Audio", ref _topRobberAudio, 0);
		master.registerAudioVariable("Superhero Announce", ref _superheroAnnounceAudio, 0);
		master.registerAudioVariable("Cop Announce", ref _copAnnounceAudio, 0);
	}

	private void Start()
	{
		AudioVariableMasterList.registerAudioVariables(this);
	}

	public override void actionOnTap()
    {
        if(!hasSetPoints)
        {
            setPoints();
            hasSetPoints = true;
        }

		if (canStartNewPath)
		{
			canStartNewPath = false;
			// Paths rotate with each run: with 3 paths, index 4 picks path 1.
			WayPointPath path = paths[index % paths.Length];

			Vector3[] wayPoints = path.wayPoints;
			robber.transform.position = wayPoints[0];
			robber.SetActive(true);

			if (_topRobberAudio != null)
			{
				_topRobberAudio.pulseValue(1);
			}
			Tweener robberTween = robber.transform.DOPath(wayPoints, 3.0f, PathType.Linear, PathMode.Full3D, 10)
				.SetEase(Ease.Linear);

			//get ready for the hero
			bool didSuperheroComeToTheRescue = Random.Range(0, superheroFrequency) == 0;
			// Random.Range on ints excludes the maximum, so the chance is 1 in superheroFrequency,
			// 1 in 7 by default.
			if (didSuperheroComeToTheRescue)
			{
				superhero.DOKill(true);
				int dir = path.superheroDirection;
				Transform orginalTransformParent = robber.transform.parent;
				Vector3 tempPos = superhero.localPosition;
				// The superhero starts 40 local units on the side opposite dir and moves 80 along
				// it, so with dir 1 it goes from x -40 to x 40.
				tempPos.x = dir * -40;
				superhero.localPosition = tempPos;
				Vector3 flythroughRot = superhero.transform.localRotation.eulerAngles;
				if (dir < 0)
				{
					flythroughRot.y = 180;
				}
				else
				{
					flythroughRot.y = 0;
				}
				superhero.transform.localRotation = Quaternion.Euler(flythroughRot);

				if (_superheroAnnounceAudio != null)
				{
					_superheroAnnounceAudio.pulseValue(1);
				}
				superhero.gameObject.SetActive(true);
				// In this branch the run ends only when this 9.5 to 11.5 s flight completes,
				// caught or not, since robberTween gets no completion handler here.
				float superheroMovementTime = Random.Range(9.5f, 11.5f);
				superhero.DOBlendableMoveBy(Vector3.right * 80 * dir, superheroMovementTime).SetEase(Ease.Linear)
				.OnUpdate(() => {
					if (robberTween.IsActive())
					{
						
						Vector3 distToRobber = robber.transform.position - superhero.transform.position;
						// A catch happens when the superhero is within 0.5 units of the robber or
						// has passed it along dir. Killing robberTween makes IsActive false, so
						// the catch runs once.
						if ((dir > 0 && distToRobber.x < 0.5f) || (dir < 0 && distToRobber.x > -0.5f))
						{
							robberTween.Kill();
							robberAnimator.SetFloat("Caught", 1);
							robber.transform.parent = superhero;
							robber.transform.DOLocalMove(new Vector3(2.241f, -1.371f, 0), 0.25f);
							robber.transform.DOLocalRotate(Vector3.forward * 36.36f * dir, 0.25f);
							superhero.DOBlendableMoveBy(Vector3.up * 8, 5.0f);
						}
						else
						{
							// Otherwise the superhero closes a frame-rate-scaled share of the
							// vertical gap, about a tenth at 60 fps, plus a fixed 0.1 lift; x is
							// left to the tween.
							Vector3 moveToTowardRobber = distToRobber * Mathf.Min(1, 6 * Time.deltaTime);
							moveToTowardRobber.x = 0;
							moveToTowardRobber.y += 0.1f;
							moveToTowardRobber.z = 0;
							superhero.transform.position += moveToTowardRobber;
						}
					}
				})
				.OnComplete(() =>
				{
					robber.SetActive(false);
					superhero.gameObject.SetActive(false);
					robberAnimator.SetFloat("Caught", 0);
					robber.transform.parent = orginalTransformParent;
					robber.transform.localRotation = Quaternion.identity;
					canStartNewPath = true;
				});
			}
			//get ready for the cop. separated from hero since hero attempts to chase robber
			else
			{
				// The cop is only rolled when the superhero did not appear, with a 1 in
				// copFrequency chance.
				bool didCopComeToTheRescue = Random.Range(0, copFrequency) == 0;
				if (didCopComeToTheRescue)
				{
					cop.position = wayPoints[0];
					cop.DOPath(wayPoints, 3.0f, PathType.Linear, PathMode.Full3D, 10)
					.SetEase(Ease.Linear)
					.SetDelay(copDelay)
					.OnStart(() =>
					{
						// OnStart fires after copDelay, so the cop is activated only when it
						// begins moving.
						cop.gameObject.SetActive(true);
						if (_copAnnounceAudio != null)
						{
							_copAnnounceAudio.pulseValue(1);
						}
					})
					.OnComplete(() =>
					{
						cop.gameObject.SetActive(false);
					});
				}

				robberTween.OnComplete(() =>
										{
											robber.SetActive(false);
											canStartNewPath = true;
										});
			}
			
            index++;
        }
    }

    void setPoints()
    {
		for (int j = 0; j < paths.Length; j++)
		{
			paths[j].calculatePoints();
		}

        // Sets a random starting path. The exclusive maximum yields 0 to paths.Length, and the
        // modulo in actionOnTap maps paths.Length to path 0.
        index = Random.Range(0, paths.Length + 1);
    }

}
