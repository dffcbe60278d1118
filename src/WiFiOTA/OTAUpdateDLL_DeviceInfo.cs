/*
 * Holds one device's identity and version strings, a numeric state, and whether an update is
 * allowed.
 */
namespace WiFiOTA;

public struct OTAUpdateDLL_DeviceInfo
{
	public string szDeviceName;

	public string szSerialNumber;

	public string szFirmwareVersion;

	public string szAppVersion;

	public string szChipID;

	public string szMacAddr;

	public string MacAddr;

	public uint state;

	public bool bCanUpdate;
}
