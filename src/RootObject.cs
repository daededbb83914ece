/*
 * Lets a player-flagged object announce itself to listeners through static events. It announces on
 * Start and fires RootObjectPlayerDestroyed when destroyed. While enabled it answers
 * requestPlayerAnnouncementEvent, so a listener that attaches late can ask every enabled player to
 * announce again.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]

public class RootObject : MonoBehaviour
{


	public bool Player = false;
	public bool Deletable = true;

	public delegate void RootObjectPlayerAnnouncedEvent(RootObject playerObj);
	public static event RootObjectPlayerAnnouncedEvent RootObjectPlayerAnnounced;
	public static event RootObjectPlayerAnnouncedEvent RootObjectPlayerDestroyed;

	private delegate void PlayerRequestAnnoucementEvent();
	private static event PlayerRequestAnnoucementEvent PlayerRequestAnnoucement;

	void Start()
	{
		HandlePlayerRequestAnnoucement();
	}

	void OnEnable()
	{
		// Player is read at enable time, and changing it later leaves the subscription as it was.
		if(Player) PlayerRequestAnnoucement += HandlePlayerRequestAnnoucement;
	}

	void OnDisable()
	{
		if(Player) PlayerRequestAnnoucement -= HandlePlayerRequestAnnoucement;
	}
	
	void OnDestroy()
	{
		if(Player && RootObjectPlayerDestroyed != null)
			RootObjectPlayerDestroyed(this);
	}

	void HandlePlayerRequestAnnoucement()
	{
		if(Player && RootObjectPlayerAnnounced != null)
			RootObjectPlayerAnnounced(this);
	}

	public static void requestPlayerAnnouncementEvent()
	{
		if(PlayerRequestAnnoucement != null) PlayerRequestAnnoucement();
	}
}
