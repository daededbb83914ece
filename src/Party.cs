/*
 * Runs short parties on a floor. StartParty queues party actions for people and schedules
 * EndParty, which turns the lights off and clears the ongoing flag. StartPartyLights turns the
 * lights on separately. GetXPositionForAttendeeIndex spaces attendees on alternating sides.
 */
using UnityEngine;

public class Party : MonoBehaviour, IAudioVariable
{
    public SingleFloor floor;
    public GameObject partyLights;

    private AudioVariableInfo _partyAudio;
    private bool _partyOngoing;
    public bool partyOngoing { get { return _partyOngoing; } }

    public void StartPartyLights()
    {
        partyLights.SetActive(true);
        if (_partyAudio != null) _partyAudio.pulseValue(1);
    }

    public void Start()
    {
        AudioVariableMasterList.registerAudioVariables(this);
    }
    public void registerAudioVariables(AudioVariableMasterList master)
    {
        master.registerAudioVariable("Party", ref _partyAudio, 0);
    }

    public void StartParty(Person personStarter)
    {
        if (!_partyOngoing)
        {
            _partyOngoing = true;
            // The first start affects only people who have no AttendPartyPersonAction queued and
            // whose current action is none, idle or a party start. Their current action is
            // cancelled and the party actions go in front. Everyone else keeps their schedule.
            int peopleLeftToParty = floor.people.Count;
            for (int i = 0; i < peopleLeftToParty; i++)
            {
                // if the atp action started later at night, it breaks their schedule..
                if (!floor.people[i].manifest.containsActionsOfType(typeof(AttendPartyPersonAction)))
                {
                    if (floor.people[i].manifest.currentAction() == null ||
                        floor.people[i].manifest.currentAction() is IdlePersonAction ||
                        floor.people[i].manifest.currentAction() is StartPartyPersonAction)
                    {
                        floor.people[i].manifest.appendActions(PersonActionFactory.afterArrivingToPartyActions(floor.people[i]), PersonActionManifest.AppendBehavior.CancelCurrentAndInsertAtFront);
                    }
                }
            }
        }
        else
        {
            // While a party is running, only the person who started it gets party actions, added
            // after the actions already queued.
            personStarter.manifest.appendActions(PersonActionFactory.afterArrivingToPartyActions(personStarter), PersonActionManifest.AppendBehavior.AppendToEnd);
        }
        // Every call schedules its own EndParty four seconds later. Pending calls are not
        // replaced, so the earliest one ends the party.
        Invoke("EndParty", 4);
    }

    void EndParty()
    {
        partyLights.SetActive(false);
        _partyOngoing = false;
    }

    public float GetXPositionForAttendeeIndex(int i)
    {
        float increment = 0.15f;
        float offset = 0.0f;
        if (i > 0)
        {
            // Example: index 0 gives 0, 1 gives 0.15, 2 gives -0.15, 3 gives 0.30 and 4 gives
            // -0.30. Odd indices go positive, even ones negative.
            offset = increment * (1 + Mathf.Floor((i - 1) / 2));
            if (i % 2 == 0)
            {
                offset = offset * -1;
            }
        }
        return offset;
    }

    /// <summary>
    /// Clears the flag and every pending EndParty, but leaves the lights as they are.
    /// </summary>
    public void reset()
    {
        _partyOngoing = false;
        CancelInvoke("EndParty");
    }   
}
