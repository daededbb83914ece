/// <summary>
/// Logs the soil-change discovery event once, the first time a soil swipe event fires while this
/// component is enabled.
/// </summary>
public class AnalyticsStructureScene : AnalyticsAbstractScene
{
	protected override void OnEnable ()
	{
		CONTENT_SwipeSoil.SwipeSoilAnalytics += CONTENT_SwipeSoil_SwipeSoilAnalytics;
	}

	protected override void OnDisable ()
	{
		CONTENT_SwipeSoil.SwipeSoilAnalytics -= CONTENT_SwipeSoil_SwipeSoilAnalytics;
	}

	void CONTENT_SwipeSoil_SwipeSoilAnalytics ()
	{
		doEventOnce ("Discovery - Soil Change");
	}
}
