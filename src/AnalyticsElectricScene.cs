/// <summary>
/// Logs the appliances discovery event the first time any appliance is tapped, and listens to the
/// static event only while this component is enabled.
/// </summary>
public class AnalyticsElectricScene : AnalyticsAbstractScene
{
	protected override void OnEnable ()
	{
		ElectricalAppliance.TappedFirstTimeAnalytics += ElectricalAppliance_TappedFirstTimeAnalytics;
	}

	protected override void OnDisable ()
	{
		ElectricalAppliance.TappedFirstTimeAnalytics -= ElectricalAppliance_TappedFirstTimeAnalytics;
	}

	private void ElectricalAppliance_TappedFirstTimeAnalytics (ElectricalAppliance appliance)
	{
		doEventOnce ("Discovery - Appliances");
	}
}
