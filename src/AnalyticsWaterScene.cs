/// <summary>
/// Logs separate first-time discovery events for a toilet clogging and for it being unclogged, each
/// keyed on its own stored flag, while this component is enabled.
/// </summary>
public class AnalyticsWaterScene : AnalyticsAbstractScene
{	
	protected override void OnEnable ()
	{
		ToiletSeat.ToiletClogged += ToiletSeat_ToiletClogged;
		ToiletSeat.ToiletUnclogged += ToiletSeat_ToiletUnclogged;
	}
	
	protected override void OnDisable ()
	{
		ToiletSeat.ToiletClogged -= ToiletSeat_ToiletClogged;
		ToiletSeat.ToiletUnclogged -= ToiletSeat_ToiletUnclogged;
	}

	void ToiletSeat_ToiletClogged (ToiletSeat seat)
	{
		doEventOnce ("Discovery - Toilet clog");
	}

	void ToiletSeat_ToiletUnclogged (ToiletSeat seat)
	{
		doEventOnce ("Discovery - Toilet repair");
	}
}
