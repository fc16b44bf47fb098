/// <summary>
/// Pairs an ad zone id with its video zone type.
/// </summary>
public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;

	/**
	 * Constructor for video zone
	 * @param {string} newZoneId - The zone id.
	 * @param {ADCVideoZoneType} newVideoZoneType - The zone type.
	 */
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		// Stored as passed, null included.
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
