/*
 * Drives a firmware update for a Wi-Fi device through the native OTA_Update.dll from a single WPF
 * window whose pages are shown and hidden in turn. At load it hands the window handle to the
 * library, but only after the bundled firmware file's checksum matches the expected value. After
 * that the library posts a private window message that WndProc routes to progress, state and
 * device-list handlers. Device enumeration fills gDeviceInfo, and SearchDeviceForUpdate picks
 * which device and page to show from it. A Param.xml file supplies language settings and a list of
 * supported devices, stored as DES-encrypted Base64 text in Data1 to Data99 elements.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml;
using Microsoft.Win32;

namespace WiFiOTA;

public partial class MainWindow : Window
{
	/// <summary>
	/// Fixed table of ten device slots, filled by UpdateDevice from index 0 up to m_dwDeviceCount -
	/// 1 and read by position through DeviceList.SelectedIndex.
	/// </summary>
	private OTAUpdateDLL_DeviceInfo[] gDeviceInfo = new OTAUpdateDLL_DeviceInfo[MAX_DEVICE_INFO];

	/// <summary>
	/// Labels indexed by a device's numeric state; for example, state 1 gives "(Connected)", which
	/// is the only state the selection logic accepts for an update.
	/// </summary>
	private string[] szState = new string[4] { "(Not Connected)", "(Connected)", "(Asleep)", "(Disconnecting)" };

	/// <summary>
	/// The values below are subcodes carried in wParam of the library's window message.
	/// </summary>
	public const int WM_DESTROY = 2;

	public const int DEV_CHANGE = 1;

	public const int DEV_STATE = 2;

	public const int DEV_UPDATE = 3;

	public const int DEV_PROGRESS_CHANGE = 4;

	public const int DEV_UPDATE_STATE_CHANGE = 5;

	/// <summary>
	/// Progress values in lParam between 0 and 1000 set the bar directly; the two negative values
	/// switch the marquee on and off instead.
	/// </summary>
	public const uint OTA_UPDATE_PROGRESS_MIN = 0u;

	public const uint OTA_UPDATE_PROGRESS_MAX = 1000u;

	public const int OTA_UPDATE_PROGRESS_MARQUEE_ON = -1;

	public const int OTA_UPDATE_PROGRESS_MARQUEE_OFF = -2;

	/// <summary>
	/// Update state codes arrive in lParam with DEV_UPDATE_STATE_CHANGE; codes without their own
	/// case are shown through a resource named UPDATE_STATE_ followed by the number.
	/// </summary>
	public const int OTAUPDATE_STATE_INVALID = 0;

	public const int OTAUPDATE_STATE_IDLE = 1;

	public const int OTAUPDATE_STATE_BACKUP = 2;

	public const int OTAUPDATE_STATE_UPLOAD = 3;

	public const int OTAUPDATE_STATE_VERIFY_UPLOAD = 4;

	public const int OTAUPDATE_STATE_VERIFY_DEVICE = 5;

	public const int OTAUPDATE_STATE_RESTORE = 6;

	public const int OTAUPDATE_STATE_ERROR = 7;

	public const int OTAUPDATE_STATE_PAUSED = 8;

	public const int OTAUPDATE_STATE_STOPPED = 9;

	public const int OTAUPDATE_STATE_RESETTING = 10;

	public const int OTAUPDATE_STATE_ABORTED = 11;

	public const int OTAUPDATE_STATE_PREPARING = 12;

	public const int OTAUPDATE_MAX_DEBUG_LEVEL = 1;

	public const int MAX_DEVICE_INFO = 10;

	/// <summary>
	/// Number of devices read in the last enumeration; the library call advances it by reference,
	/// and SearchDeviceForUpdate uses it as its loop bound.
	/// </summary>
	private uint m_dwDeviceCount;

	private string m_sFileVersionFW;

	/// <summary>
	/// Set only after OTAUpdate_StartUpdate succeeds, so that a later idle state can be read as a
	/// finished update rather than as an ordinary idle report.
	/// </summary>
	private bool m_bUpdateInProgress;

	public XmlDataProvider xdp;

	/// <summary>
	/// Registry path read from the Reg-AppKey element of Param.xml, used for the language lookup
	/// and for the pairing-tool check.
	/// </summary>
	private string regAppKey;

	/// <summary>
	/// The first four imports use the default calling convention, while the rest declare Cdecl with
	/// exact spelling.
	/// </summary>
	[DllImport("OTA_Update.dll", CharSet = CharSet.Unicode)]
	public static extern bool OTAUpdate_Init();

	[DllImport("OTA_Update.dll", CharSet = CharSet.Unicode)]
	public static extern bool OTAUpdate_IsOzmoDriverInstalled();

	[DllImport("OTA_Update.dll", CharSet = CharSet.Unicode)]
	public static extern string OTAUpdate_GetDLLVersion();

	[DllImport("OTA_Update.dll", CharSet = CharSet.Unicode)]
	public static extern bool OTAUpdate_Close();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_SetParentWindow(IntPtr hWnd);

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_SetDebugLevel(uint dwDebugLevel);

	/// <summary>
	/// iPDListCount and count are carried across repeated calls as iteration state, and each call
	/// fills the buffers for one device.
	/// </summary>
	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_GetDeviceListEx(ref int iPDListCount, ref uint count, StringBuilder lpDeviceName, StringBuilder lpSerialNumber, StringBuilder lpFirmwareVersion, StringBuilder lpAppVersion, StringBuilder lpChipID, StringBuilder lpMacAddr, StringBuilder MacAddr, ref uint state);

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_AbortUpdate(bool pbRestoreBackup);

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_SelectDeviceEx(string MacAddr);

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_LoadFile(string pszFileName);

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern string OTAUpdate_GetFileFirmwareVersion();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern ushort OTAUpdate_GetCalculatedChecksum();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_CheckVersion();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_StartUpdate();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern uint OTAUpdate_GetLastError();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_FactoryReset();

	[DllImport("OTA_Update.dll", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
	public static extern bool OTAUpdate_CheckMinimumVersionSupport(string szVersion);

	/// <summary>
	/// Starts on the search page with every other page, the debug panel and all action buttons
	/// hidden, and sets the progress bar range to match the library's 0 to 1000 scale.
	/// </summary>
	public MainWindow()
	{
		InitializeComponent();
		Page_Search.Visibility = Visibility.Visible;
		Page_Info.Visibility = Visibility.Hidden;
		Page_Success.Visibility = Visibility.Hidden;
		Page_Fail.Visibility = Visibility.Hidden;
		Page_UpdateFW.Visibility = Visibility.Hidden;
		Page_UpdateFW.Visibility = Visibility.Hidden;
		Debug.Visibility = Visibility.Hidden;
		Window.Width = 640.0;
		Btn_UpdateFW.Visibility = Visibility.Hidden;
		Btn_Repair.Visibility = Visibility.Hidden;
		Btn_Info_Finish.Visibility = Visibility.Hidden;
		DeviceInfo_SmallGap.Visibility = Visibility.Hidden;
		DeviceInfo_LargeGap.Visibility = Visibility.Hidden;
		Btn_Pair.Visibility = Visibility.Hidden;
		Btn_Next.Visibility = Visibility.Hidden;
		Btn_Cancel.Visibility = Visibility.Hidden;
		Progress.Minimum = OTA_UPDATE_PROGRESS_MIN;
		Progress.Maximum = OTA_UPDATE_PROGRESS_MAX;
	}

	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
		// The hook is added before the library is initialised, so its posted messages have a
		// handler from the start.
		HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
		hwndSource.AddHook(new HwndSourceHook(WndProc));
		// Debug mode "1" or "2" widens the window to reveal the debug panel; mode "2" also
		// bypasses the device-support check in InitDeviceSupportList.
		if (bIsDebugMode.Text == "1" || bIsDebugMode.Text == "2")
		{
			Window.Width = 900.0;
			Debug.Visibility = Visibility.Visible;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}
		OTAUpdate_Init();
		DLL_Version.Text = "DLL Ver : " + OTAUpdate_GetDLLVersion();
		// The firmware file is resolved against the current working directory, not the
		// executable's folder.
		string fileName = Environment.CurrentDirectory + "\\" + FirmwareFileName.Text;
		OTAUpdate_LoadFile(fileName);
		m_sFileVersionFW = OTAUpdate_GetFileFirmwareVersion();
		ushort checksum = OTAUpdate_GetCalculatedChecksum();
		FirmwareVersion.Text = m_sFileVersionFW;
		// CheckSum.Text is parsed as hexadecimal, so "1A2B" and the computed 0x1A2B compare equal;
		// only a match registers the window with the library, which means device and progress
		// messages depend on this check.
		if (checksum == Convert.ToUInt16(CheckSum.Text, 16))
		{
			OTAUpdate_SetParentWindow(new WindowInteropHelper(this).Handle);
		}
		else
		{
			// On a mismatch the field is overwritten with the computed value as four hex digits,
			// for example 0x00FF, and shown in red before the window closes with error 11.
			CheckSum.Text = $"0x{checksum:X4}";
			CheckSum.Foreground = Brushes.Red;
			MessageBox.Show(FindResource("CHECK_SUM_ERROR").ToString() + " (" + FindResource("ERROR").ToString() + ":11)", FindResource("ERROR").ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			Close();
			return;
		}
		InitComboBoxPage();
		InitComboBoxLanguage();
		// Fails with error 102 when no decoded Data entry contains PidVid.Text.
		if (!InitDeviceSupportList())
		{
			MessageBox.Show(FindResource("CHECK_SUM_ERROR").ToString() + " (" + FindResource("ERROR").ToString() + ":102)", FindResource("ERROR").ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			Close();
		}
	}

	private void Window_Unloaded(object sender, RoutedEventArgs e)
	{
		// The handle is cleared first, so the library has no window to post to, then after a
		// half-second pause the library is closed.
		OTAUpdate_SetParentWindow(IntPtr.Zero);
		Thread.Sleep(500);
		OTAUpdate_Close();
	}

	private void OnExit(object sender, RoutedEventArgs e)
	{
		Close();
	}

	private void Window_Move(object sender, MouseButtonEventArgs e)
	{
		DragMove();
	}

	private void OnAbortUpdateFW(object sender, RoutedEventArgs e)
	{
		// Asks the library to abort and restore its backup; the outcome arrives later as a state
		// message handled by UpdateState.
		OTAUpdate_AbortUpdate(pbRestoreBackup: true);
	}

	private void OnCallWiFiPair(object sender, RoutedEventArgs e)
	{
		// Default argument, used unless a culture below matches the selected language code.
		string langArgument = "-lang:0x0409";
		// "sv" is a neutral culture and so is absent from the specific-culture list searched
		// below; it gets its own branch for that reason.
		if (ComboBox_Lang_xaml.SelectedValue.ToString() == "sv")
		{
			langArgument = "-lang:0x041D";
		}
		else
		{
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			foreach (CultureInfo cultureInfo in cultures)
			{
				if (ComboBox_Lang_xaml.SelectedValue.ToString() == cultureInfo.Name)
				{
					// The LCID is written as four hex digits; for example, an LCID of 1053 gives
					// "-lang:0x041D".
					langArgument = $"-lang:0x{cultureInfo.LCID:X4}";
					break;
				}
			}
		}
		// The pairing tool is launched only if its executable exists under the common application
		// data folder in the ProgramDataFolder subfolder.
		string pairPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ProgramDataFolder.Text + "\\WiFiPair.exe";
		if (File.Exists(pairPath))
		{
			Process.Start(pairPath, langArgument);
		}
	}

	private void OnRetryUpdate(object sender, RoutedEventArgs e)
	{
		Page_Fail.Visibility = Visibility.Hidden;
		Progress.Value = 0.0;
		// Hiding the fail page first matters, because SearchDeviceForUpdate changes pages only
		// while no fail, success or update page is visible.
		SearchDeviceForUpdate();
	}

	/// <summary>
	/// Fills the debug device details for the selected row; the row index is also the gDeviceInfo
	/// index, since both are filled in the same order.
	/// </summary>
	private void OnSelectDevice(object sender, SelectionChangedEventArgs e)
	{
		DeviceInfo.Items.Clear();
		if (DeviceList.SelectedIndex == -1)
		{
			return;
		}
		string item = "Device Name  :" + gDeviceInfo[DeviceList.SelectedIndex].szDeviceName;
		DeviceInfo.Items.Add(item);
		item = "Serial Number:" + gDeviceInfo[DeviceList.SelectedIndex].szSerialNumber;
		DeviceInfo.Items.Add(item);
		item = "FW Version   :" + gDeviceInfo[DeviceList.SelectedIndex].szFirmwareVersion;
		DeviceInfo.Items.Add(item);
		item = "App Version  :" + gDeviceInfo[DeviceList.SelectedIndex].szAppVersion;
		DeviceInfo.Items.Add(item);
		item = "Chip ID      :" + gDeviceInfo[DeviceList.SelectedIndex].szChipID;
		DeviceInfo.Items.Add(item);
		item = "MAC Address  :" + gDeviceInfo[DeviceList.SelectedIndex].szMacAddr;
		DeviceInfo.Items.Add(item);
		// Shows the raw state number followed by its label, for example "1(Connected)".
		item = "State        :" + gDeviceInfo[DeviceList.SelectedIndex].state + szState[gDeviceInfo[DeviceList.SelectedIndex].state];
		DeviceInfo.Items.Add(item);
	}

	private void OnUpdateFW(object sender, RoutedEventArgs e)
	{
		Btn_UpdateFW.Visibility = Visibility.Hidden;
		Page_Info.Visibility = Visibility.Hidden;
		Msg_UpdateState.Text = "";
		Page_UpdateFW.Visibility = Visibility.Visible;
		// If the start call fails, the error state is applied at once, showing the fail page with
		// the library's last error code.
		if (!OTAUpdate_StartUpdate())
		{
			UpdateState(OTAUPDATE_STATE_ERROR);
			return;
		}
		// The flag is raised only after a successful start, so UpdateState's idle case can tell
		// completion apart from a plain idle report.
		m_bUpdateInProgress = true;
	}

	/// <summary>
	/// Handles only the library's private message; wParam selects the event and lParam carries its
	/// value.
	/// </summary>
	private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		switch (msg)
		{
		case Win32Consts.BRASATIA_MESSAGE:
			// DEV_STATE and DEV_UPDATE have no case here, so they are ignored but still marked
			// handled like the others.
			switch ((int)wParam)
			{
			case DEV_PROGRESS_CHANGE:
				UpdateProgress((int)lParam);
				break;
			case DEV_UPDATE_STATE_CHANGE:
				UpdateState((uint)(int)lParam);
				break;
			case DEV_CHANGE:
				UpdateDevice();
				break;
			}
			handled = true;
			break;
		}
		return IntPtr.Zero;
	}

	/// <summary>
	/// For example, 250 fills a quarter of the bar, while -1 or -2 only toggles the marquee,
	/// because negative values fail the range test below.
	/// </summary>
	private void UpdateProgress(int dwPos)
	{
		if (dwPos == OTA_UPDATE_PROGRESS_MARQUEE_ON || dwPos == OTA_UPDATE_PROGRESS_MARQUEE_OFF)
		{
			if (dwPos == OTA_UPDATE_PROGRESS_MARQUEE_ON)
			{
				Progress.IsIndeterminate = true;
			}
			else
			{
				Progress.IsIndeterminate = false;
			}
		}
		// The uint constant and the int argument are compared as long values, so negative marquee
		// codes never reach Progress.Value.
		if (OTA_UPDATE_PROGRESS_MIN <= dwPos && dwPos <= OTA_UPDATE_PROGRESS_MAX)
		{
			Progress.Value = dwPos;
		}
	}

	private void UpdateState(uint dwNewState)
	{
		switch (dwNewState)
		{
		// Aborted and error states both end the update and show the fail page with the library's
		// last error code.
		case OTAUPDATE_STATE_ABORTED:
			m_bUpdateInProgress = false;
			ShowErrorMsg(OTAUpdate_GetLastError());
			Page_UpdateFW.Visibility = Visibility.Hidden;
			Page_Fail.Visibility = Visibility.Visible;
			break;
		// Idle means success only while an update started here is in progress; otherwise idle
		// reports leave the pages unchanged.
		case OTAUPDATE_STATE_IDLE:
			if (m_bUpdateInProgress)
			{
				m_bUpdateInProgress = false;
				Page_UpdateFW.Visibility = Visibility.Hidden;
				Page_Success.Visibility = Visibility.Visible;
			}
			break;
		case OTAUPDATE_STATE_ERROR:
			m_bUpdateInProgress = false;
			ShowErrorMsg(OTAUpdate_GetLastError());
			Page_UpdateFW.Visibility = Visibility.Hidden;
			Page_Fail.Visibility = Visibility.Visible;
			break;
		// Intermediate states look up their text by number; for example, state 3 reads resource
		// UPDATE_STATE_3.
		default:
			Msg_UpdateState.Text = FindResource("UPDATE_STATE_" + Convert.ToString(dwNewState)).ToString();
			// A resource value of "_" stands for a blank message and is replaced by a space.
			if (Msg_UpdateState.Text == "_")
			{
				Msg_UpdateState.Text = " ";
			}
			break;
		}
	}

	private void ShowErrorMsg(uint iErrorCode)
	{
		// For example, code 27 gives "<msg1> (<msg2>27). <msg3>", with the three parts taken from
		// the current language dictionary.
		FailMsg.Text = FindResource("PAGE_FAIL_ERROR_MSG_1").ToString() + " (" + FindResource("PAGE_FAIL_ERROR_MSG_2").ToString() + iErrorCode.ToString() + "). " + FindResource("PAGE_FAIL_ERROR_MSG_3").ToString();
	}

	/// <summary>
	/// Re-enumerates devices into gDeviceInfo and DeviceList on each device-change message, then
	/// re-runs the selection logic.
	/// </summary>
	private void UpdateDevice()
	{
		bool flag = false;
		int iPDListCount = 0;
		StringBuilder deviceName = new StringBuilder(256);
		StringBuilder serialNumber = new StringBuilder(256);
		StringBuilder firmwareVersion = new StringBuilder(256);
		StringBuilder appVersion = new StringBuilder(64);
		StringBuilder chipID = new StringBuilder(64);
		StringBuilder macAddrText = new StringBuilder(64);
		StringBuilder macAddr = new StringBuilder(6);
		// The list and the count are reset together, so list rows and gDeviceInfo slots stay
		// aligned by index.
		DeviceList.Items.Clear();
		m_dwDeviceCount = 0u;
		while (true)
		{
			// The buffers are emptied before each call, so a call that writes no name leaves
			// deviceName empty and ends the loop.
			deviceName.Length = 0;
			serialNumber.Length = 0;
			firmwareVersion.Length = 0;
			chipID.Length = 0;
			macAddrText.Length = 0;
			macAddr.Length = 0;
			uint state = 0u;
			// The entry is stored at m_dwDeviceCount - 1, which treats the count returned by
			// reference as the one-based number of the device just read.
			flag = OTAUpdate_GetDeviceListEx(ref iPDListCount, ref m_dwDeviceCount, deviceName, serialNumber, firmwareVersion, appVersion, chipID, macAddrText, macAddr, ref state);
			if (!flag || deviceName.Length == 0)
			{
				break;
			}
			gDeviceInfo[m_dwDeviceCount - 1].szDeviceName = deviceName.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].szSerialNumber = serialNumber.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].szFirmwareVersion = firmwareVersion.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].szAppVersion = appVersion.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].szChipID = chipID.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].szMacAddr = macAddrText.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].MacAddr = macAddr.ToString();
			gDeviceInfo[m_dwDeviceCount - 1].state = state;
			// Only devices whose app version equals PidVid.Text are checked for an update; each is
			// selected in the library before its version checks run.
			if (gDeviceInfo[m_dwDeviceCount - 1].szAppVersion == PidVid.Text)
			{
				OTAUpdate_SelectDeviceEx(gDeviceInfo[m_dwDeviceCount - 1].MacAddr);
				if (OTAUpdate_CheckMinimumVersionSupport(MinimumVersionSupport.Text))
				{
					MinimumVersionSupport.Foreground = Brushes.Green;
				}
				else
				{
					MinimumVersionSupport.Foreground = Brushes.Red;
				}
				// A device is updatable when its firmware passes the version check (or the check
				// is switched off in debug), it is connected, and it meets the minimum supported
				// version.
				if ((OTAUpdate_CheckVersion() || NoCheckVersionFW.IsChecked == true) && szState[gDeviceInfo[m_dwDeviceCount - 1].state] == "(Connected)" && OTAUpdate_CheckMinimumVersionSupport(MinimumVersionSupport.Text))
				{
					gDeviceInfo[m_dwDeviceCount - 1].bCanUpdate = true;
					// Row prefixes mark the outcome: "-> " updatable, "@  " matching but not
					// updatable, and blank for devices that do not match.
					DeviceList.Items.Add("-> " + deviceName.ToString() + szState[state]);
				}
				else
				{
					gDeviceInfo[m_dwDeviceCount - 1].bCanUpdate = false;
					DeviceList.Items.Add("@  " + deviceName.ToString() + szState[state]);
				}
			}
			else
			{
				gDeviceInfo[m_dwDeviceCount - 1].bCanUpdate = false;
				DeviceList.Items.Add("   " + deviceName.ToString() + szState[state]);
			}
		}
		SearchDeviceForUpdate();
	}

	/// <summary>
	/// Chooses the device and page to show: the first matching device that is connected and passes
	/// every check wins; failing that, the last matching device that failed the checks is shown as
	/// already current; with neither, the search page stays.
	/// </summary>
	private void SearchDeviceForUpdate()
	{
		// Holds the last matching device that failed the version or minimum checks; a matching
		// device that passes the checks but is not connected sets neither this nor the selection.
		int num = -1;
		DeviceSelectIndex.Text = "-1";
		DeviceList.SelectedIndex = -1;
		for (int i = 0; i < m_dwDeviceCount; i++)
		{
			// DeviceSelectIndex.Text serves as the selection holder here, with "-1" meaning
			// nothing found yet.
			if (!(gDeviceInfo[i].szAppVersion == PidVid.Text))
			{
				continue;
			}
			OTAUpdate_SelectDeviceEx(gDeviceInfo[i].MacAddr);
			if (OTAUpdate_CheckMinimumVersionSupport(MinimumVersionSupport.Text))
			{
				MinimumVersionSupport.Foreground = Brushes.Green;
			}
			else
			{
				MinimumVersionSupport.Foreground = Brushes.Red;
			}
			if ((OTAUpdate_CheckVersion() || NoCheckVersionFW.IsChecked == true) && OTAUpdate_CheckMinimumVersionSupport(MinimumVersionSupport.Text))
			{
				if (!(szState[gDeviceInfo[i].state] == "(Connected)"))
				{
					continue;
				}
				DeviceSelectIndex.Text = i.ToString();
				break;
			}
			num = i;
		}
		if (DeviceSelectIndex.Text != "-1")
		{
			// Pages change only while no fail, success or update page is showing, so a device
			// change during or after an update leaves that page in place.
			if (Page_Fail.Visibility != Visibility.Visible && Page_Success.Visibility != Visibility.Visible && Page_UpdateFW.Visibility != Visibility.Visible)
			{
				Page_Search.Visibility = Visibility.Hidden;
				Page_Info.Visibility = Visibility.Visible;
				Text_IsTheLastVersion.Visibility = Visibility.Hidden;
				Btn_UpdateFW.Visibility = Visibility.Visible;
				Btn_Repair.Visibility = Visibility.Hidden;
				Btn_Info_Finish.Visibility = Visibility.Hidden;
				DeviceInfo_SmallGap.Visibility = Visibility.Hidden;
				DeviceInfo_LargeGap.Visibility = Visibility.Visible;
			}
			// The info page offers the update button in this case.
			DeviceList.SelectedIndex = Convert.ToInt16(DeviceSelectIndex.Text);
		}
		else if (num == -1)
		{
			if (Page_Fail.Visibility != Visibility.Visible && Page_Success.Visibility != Visibility.Visible && Page_UpdateFW.Visibility != Visibility.Visible)
			{
				Page_Search.Visibility = Visibility.Visible;
				Page_Info.Visibility = Visibility.Hidden;
			}
		}
		else
		{
			// The device matched but cannot be updated, so the info page shows the latest-version
			// text with the repair and finish buttons.
			if (Page_Fail.Visibility != Visibility.Visible && Page_Success.Visibility != Visibility.Visible && Page_UpdateFW.Visibility != Visibility.Visible)
			{
				Page_Search.Visibility = Visibility.Hidden;
				Page_Info.Visibility = Visibility.Visible;
				Text_IsTheLastVersion.Visibility = Visibility.Visible;
				Btn_UpdateFW.Visibility = Visibility.Hidden;
				Btn_Repair.Visibility = Visibility.Visible;
				Btn_Info_Finish.Visibility = Visibility.Visible;
				DeviceInfo_SmallGap.Visibility = Visibility.Visible;
				DeviceInfo_LargeGap.Visibility = Visibility.Hidden;
			}
			DeviceSelectIndex.Text = num.ToString();
			DeviceList.SelectedIndex = Convert.ToInt16(DeviceSelectIndex.Text);
		}
		// The chosen device is re-selected in the library, so later calls such as StartUpdate act
		// on it.
		if (DeviceList.SelectedIndex != -1)
		{
			Text_DeviceName.Text = gDeviceInfo[DeviceList.SelectedIndex].szDeviceName;
			string szFirmwareVersion = gDeviceInfo[DeviceList.SelectedIndex].szFirmwareVersion;
			// Only the part before the first underscore is shown; for example, "1.2_x" displays as
			// "1.2".
			Text_DeviceVerFW.Text = szFirmwareVersion.Split('_')[0];
			Text_DeviceMacAddr.Text = gDeviceInfo[DeviceList.SelectedIndex].szMacAddr;
			OTAUpdate_SelectDeviceEx(gDeviceInfo[DeviceList.SelectedIndex].MacAddr);
			if (OTAUpdate_CheckMinimumVersionSupport(MinimumVersionSupport.Text))
			{
				MinimumVersionSupport.Foreground = Brushes.Green;
			}
			else
			{
				MinimumVersionSupport.Foreground = Brushes.Red;
			}
		}
	}

	/// <summary>
	/// Returns true when any decoded Data entry contains PidVid.Text, or always in debug mode "2";
	/// every valid entry is also listed with a two-digit slot label.
	/// </summary>
	private bool InitDeviceSupportList()
	{
		bool result = false;
		XmlDocument xmlDocument = new XmlDocument();
		// Param.xml is read from the current working directory here, unlike InitComboBoxLanguage,
		// which reads it from the assembly's folder.
		xmlDocument.XmlResolver = null;
		xmlDocument.Load("Param.xml");
		for (int i = 1; i < 100; i++)
		{
			XmlNodeList elementsByTagName = xmlDocument.DocumentElement.GetElementsByTagName("Data" + i);
			XmlNode xmlNode = elementsByTagName.Item(0);
			// Missing slots and slots marked "N/A" are skipped, so gaps left by deletions do not
			// stop the scan.
			if (xmlNode == null || !(xmlNode.InnerText != "N/A"))
			{
				continue;
			}
			// The label encodes the slot number, for example "05:" for Data5; SupportDeviceDel
			// parses it back.
			string text = $"{i:00}:";
			DeviceSupportList.Items.Add(text + DecodeString(xmlNode.InnerText));
			if (DecodeString(xmlNode.InnerText).IndexOf(PidVid.Text) >= 0)
			{
				result = true;
			}
		}
		if (bIsDebugMode.Text == "2")
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Decides the default language from Param.xml, then fills two parallel combo boxes: one shows
	/// each language's own name and the other holds its code at the same index.
	/// </summary>
	private void InitComboBoxLanguage()
	{
		// Only codes whose Language/<code>.xaml dictionary loads are offered.
		string[] array = new string[31]
		{
			"en-US", "cs-CZ", "da-DK", "nl-NL", "et-EE", "fi-FI", "fr-FR", "fr-CA", "de-DE", "el-GR",
			"hu-HU", "it-IT", "ja-JP", "ko-KR", "lv-LV", "lt-LT", "nb-NO", "pl-PL", "ru-RU", "sk-SK",
			"sl-SI", "es-ES", "sv", "tr-TR", "zh-TW", "zh-CN", "pt-BR", "pt-PT", "ar", "ro-RO",
			"bg-BG"
		};
		string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
		ResourceDictionary resourceDictionary = null;
		string text = "Auto";
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(directoryName + "\\Param.xml");
		// Child elements are read in document order, so a later element overrides an earlier one;
		// for example, a Reg-AppKey after AutoDetectLanguage switches to registry mode.
		for (int i = 0; i < xmlDocument.DocumentElement.ChildNodes.Count; i++)
		{
			XmlNodeList childNodes = xmlDocument.DocumentElement.ChildNodes;
			if (childNodes.Item(i).Name == "AutoDetectLanguage")
			{
				// Any value other than "Yes" selects manual mode, which keeps the code from the
				// Language element.
				if (childNodes.Item(i).InnerText == "Yes")
				{
					text = "Auto";
				}
				else
				{
					text = "Manual";
				}
			}
			else if (childNodes.Item(i).Name == "Language")
			{
				DefLangXaml.Text = childNodes.Item(i).InnerText;
			}
			else if (childNodes.Item(i).Name == "Reg-AppKey")
			{
				// Reg-AppKey both forces registry mode and stores the key that
				// CheckWiFiPairInstall uses later.
				text = "ReadFromRegistry";
				regAppKey = childNodes.Item(i).InnerText;
			}
		}
		if (text == "Auto")
		{
			DefLangXaml.Text = CultureInfo.CurrentCulture.Name;
		}
		else if (text == "ReadFromRegistry")
		{
			DefLangXaml.Text = LoadLangForHP(regAppKey);
		}
		ComboBox_Lang.Items.Clear();
		// A dictionary that fails to load is skipped silently.
		for (int j = 0; j < array.Length; j++)
		{
			resourceDictionary = null;
			try
			{
				resourceDictionary = Application.LoadComponent(new Uri("Language/" + array[j] + ".xaml", UriKind.Relative)) as ResourceDictionary;
			}
			catch
			{
			}
			if (resourceDictionary != null)
			{
				// Each dictionary is merged alone for a moment so that SETUP_LANGUAGE resolves to
				// that language's own name; the last one loaded stays merged until a language is
				// selected.
				if (Resources.MergedDictionaries.Count > 0)
				{
					Resources.MergedDictionaries.Clear();
				}
				Resources.MergedDictionaries.Add(resourceDictionary);
				ComboBox_Lang.Items.Add(FindResource("SETUP_LANGUAGE"));
				ComboBox_Lang_xaml.Items.Add(array[j]);
			}
		}
		// The default code is matched against the loaded codes; if none matches, en-US is tried,
		// and if it is also absent the selection stays at -1.
		for (int k = 0; k < ComboBox_Lang_xaml.Items.Count; k++)
		{
			if (ComboBox_Lang_xaml.Items[k].ToString() == DefLangXaml.Text)
			{
				ComboBox_Lang_xaml.SelectedIndex = k;
			}
		}
		if (ComboBox_Lang_xaml.SelectedIndex != -1)
		{
			return;
		}
		for (int l = 0; l < ComboBox_Lang_xaml.Items.Count; l++)
		{
			if (ComboBox_Lang_xaml.Items[l].ToString() == "en-US")
			{
				ComboBox_Lang_xaml.SelectedIndex = l;
			}
		}
	}

	/// <summary>
	/// Returns true only when the registry key exists under HKEY_LOCAL_MACHINE, its "Install DiR"
	/// value is present and not "N/A", and the pairing executable exists.
	/// </summary>
	private bool CheckWiFiPairInstall(string reg)
	{
		bool result = false;
		string text = "N/A";
		if (reg != null)
		{
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(reg);
			if (registryKey != null)
			{
				text = (string)registryKey.GetValue("Install DiR");
				if (text != "N/A" && text != null)
				{
					string text2 = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + ProgramDataFolder.Text + "\\WiFiPair.exe";
					if (File.Exists(text2))
					{
						result = true;
					}
				}
				registryKey.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Turns a registry Language value, a decimal LCID string, into a culture name.
	/// </summary>
	public string LoadLangForHP(string reg)
	{
		// Fallback used when the key cannot be opened; it then goes through the same culture
		// search below.
		string text = "1033";
		RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(reg);
		if (registryKey != null)
		{
			text = (string)registryKey.GetValue("Language");
			registryKey.Close();
		}
		// These two codes map directly, since the names the language list uses for them are not
		// the names the culture search would return.
		if (text == "1034")
		{
			text = "es-ES";
		}
		else if (text == "1053")
		{
			text = "sv";
		}
		else
		{
			// The first specific culture whose LCID equals the number supplies the name; if none
			// matches, the numeric string is returned unchanged and will match no language entry.
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			foreach (CultureInfo cultureInfo in cultures)
			{
				if (Convert.ToUInt16(text) == cultureInfo.LCID)
				{
					text = cultureInfo.Name;
					break;
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Applies the selected language and sets the search page's buttons and messages to match what
	/// is installed.
	/// </summary>
	private void OnSelectLanguage(object sender, SelectionChangedEventArgs e)
	{
		ResourceDictionary resourceDictionary = null;
		if (ComboBox_Lang_xaml.SelectedValue != null)
		{
			try
			{
				resourceDictionary = Application.LoadComponent(new Uri("Language/" + ComboBox_Lang_xaml.SelectedValue?.ToString() + ".xaml", UriKind.Relative)) as ResourceDictionary;
			}
			catch
			{
			}
			if (resourceDictionary != null)
			{
				// The new dictionary replaces all merged dictionaries, so resource lookups switch
				// to that language at once.
				if (Resources.MergedDictionaries.Count > 0)
				{
					Resources.MergedDictionaries.Clear();
				}
				Resources.MergedDictionaries.Add(resourceDictionary);
			}
			// Only Arabic switches the window to right-to-left layout.
			if (ComboBox_Lang_xaml.SelectedValue.ToString() == "ar")
			{
				FlowDirection = FlowDirection.RightToLeft;
			}
			else
			{
				FlowDirection = FlowDirection.LeftToRight;
			}
		}
		// Shows the font family in effect, presumably as set through the language dictionary.
		UI_Font.Text = UI_Font.FontFamily.ToString();
		Caption.FontSize = Convert.ToDouble(FindResource("UI_FONT_SIZE"));
		// When the pairing tool is installed, the Pair button is offered; otherwise the no-driver
		// messages appear, with Next if the driver check passes and Cancel if not.
		if (CheckWiFiPairInstall(regAppKey))
		{
			Btn_Pair.Visibility = Visibility.Visible;
			Btn_Next.Visibility = Visibility.Hidden;
			Btn_Cancel.Visibility = Visibility.Hidden;
		}
		else
		{
			Msg2.Text = FindResource("PAGE_SEARCH_MSG2_NO_DRIVER").ToString();
			Msg4.Text = FindResource("PAGE_SEARCH_MSG4_NO_DRIVER").ToString();
			if (OTAUpdate_IsOzmoDriverInstalled())
			{
				Btn_Pair.Visibility = Visibility.Hidden;
				Btn_Next.Visibility = Visibility.Visible;
				Btn_Cancel.Visibility = Visibility.Hidden;
			}
			else
			{
				Btn_Pair.Visibility = Visibility.Hidden;
				Btn_Next.Visibility = Visibility.Hidden;
				Btn_Cancel.Visibility = Visibility.Visible;
			}
		}
		Msg2.Visibility = Visibility.Visible;
		Msg3.Visibility = Visibility.Visible;
		Msg4.Visibility = Visibility.Visible;
		Msg5.Visibility = Visibility.Visible;
		Msg6.Visibility = Visibility.Visible;
		// A resource value of "_" marks an unused message line and is shown as a space.
		if (Msg2.Text == "_")
		{
			Msg2.Text = " ";
		}
		if (Msg3.Text == "_")
		{
			Msg3.Text = " ";
		}
		if (Msg4.Text == "_")
		{
			Msg4.Text = " ";
		}
		if (Msg5.Text == "_")
		{
			Msg5.Text = " ";
		}
		if (Msg6.Text == "_")
		{
			Msg6.Text = " ";
		}
	}

	/// <summary>
	/// Adds a supported-device entry to the first free Data slot in Param.xml and to the list,
	/// encrypting the stored text.
	/// </summary>
	private void SupportDeviceAdd(object sender, RoutedEventArgs e)
	{
		// Nothing happens unless the name, VID and PID fields are all filled in.
		if (!(DeviceName.Text == "") && !(VID.Text == "") && !(PID.Text == ""))
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			string text = null;
			xmlDocument.Load("Param.xml");
			int num;
			// Stops at the first slot that is missing or marked "N/A"; if slots 1 to 99 are all
			// taken, num reaches 100 and nothing is written.
			for (num = 1; num < 100; num++)
			{
				XmlNodeList elementsByTagName = xmlDocument.DocumentElement.GetElementsByTagName("Data" + num);
				XmlNode xmlNode = elementsByTagName.Item(0);
				if (xmlNode == null || xmlNode.InnerText == "N/A")
				{
					break;
				}
			}
			if (num < 100)
			{
				// For example, name "Pad" with VID "04b4" and PID "a1" is stored as "Pad,VID:04B4
				// PID:A1".
				text = DeviceName.Text + ",VID:" + VID.Text.ToUpper() + " PID:" + PID.Text.ToUpper();
				XmlNodeList elementsByTagName = xmlDocument.DocumentElement.GetElementsByTagName("Data" + num);
				XmlNode xmlNode = elementsByTagName.Item(0);
				XmlElement xmlElement;
				// A freed "N/A" slot is reused in place; a missing slot gets a new element
				// appended under the first Param element.
				if (xmlNode != null)
				{
					xmlNode.FirstChild.Value = EncodeString(text);
				}
				else
				{
					xmlElement = xmlDocument.CreateElement("Data" + num);
					XmlNode paramNode = xmlDocument.GetElementsByTagName("Param")[0];
					xmlElement.InnerText = EncodeString(text);
					paramNode.AppendChild(xmlElement);
				}
				xmlDocument.Save("Param.xml");
				string text2 = $"{num:00}:";
				DeviceSupportList.Items.Add(text2 + text);
			}
			DeviceName.Text = "";
			VID.Text = "";
			PID.Text = "";
		}
	}

	/// <summary>
	/// Frees the selected entry's slot by writing "N/A" into it, which both slot scans treat as
	/// empty.
	/// </summary>
	private void SupportDeviceDel(object sender, RoutedEventArgs e)
	{
		if (DeviceSupportList.SelectedIndex == -1)
		{
			return;
		}
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load("Param.xml");
		char[] array = DeviceSupportList.Items[DeviceSupportList.SelectedIndex].ToString().ToCharArray();
		// The first two characters of the list label are taken as decimal digits; for example,
		// "07:..." gives slot 7.
		int num = (array[0] - 48) * 10 + (array[1] - 48);
		XmlNodeList elementsByTagName = xmlDocument.DocumentElement.GetElementsByTagName("Data" + num);
		XmlNode xmlNode = elementsByTagName.Item(0);
		xmlNode.FirstChild.Value = "N/A";
		xmlDocument.Save("Param.xml");
		DeviceSupportList.Items.RemoveAt(DeviceSupportList.SelectedIndex);
	}

	private void OnHideDebugDlg(object sender, RoutedEventArgs e)
	{
		Debug.Visibility = Visibility.Hidden;
		Window.Width = 640.0;
		Window.Height = 480.0;
		WindowStartupLocation = WindowStartupLocation.CenterScreen;
	}

	/// <summary>
	/// Encrypts the UTF-8 text with DES under a fixed key and IV and returns it as Base64; with the
	/// default padding, 10 input bytes become 16, which is 24 Base64 characters.
	/// </summary>
	public string EncodeString(string EnString)
	{
		byte[] rgbKey = Encoding.UTF8.GetBytes("KEY_8CHR");
		byte[] rgbIV = Encoding.UTF8.GetBytes("IV__8CHR");
		byte[] bytes = Encoding.UTF8.GetBytes(EnString);
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		ICryptoTransform encryptor = des.CreateEncryptor(rgbKey, rgbIV);
		byte[] array = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
		return Convert.ToBase64String(array);
	}

	/// <summary>
	/// Reverses EncodeString with the same key and IV; input that is not valid Base64 makes
	/// Convert.FromBase64String throw.
	/// </summary>
	public string DecodeString(string DeString)
	{
		byte[] rgbKey = Encoding.UTF8.GetBytes("KEY_8CHR");
		byte[] rgbIV = Encoding.UTF8.GetBytes("IV__8CHR");
		byte[] inputBuffer = Convert.FromBase64String(DeString);
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		ICryptoTransform decryptor = des.CreateDecryptor(rgbKey, rgbIV);
		byte[] bytes = decryptor.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
		return Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// In debug modes only, adds the preview entries; their order must match the case numbers in
	/// OnSelectPage.
	/// </summary>
	private void InitComboBoxPage()
	{
		if (bIsDebugMode.Text == "1" || bIsDebugMode.Text == "2")
		{
			ComboBox_Page.Items.Add("Search (WiFiPair installed)");
			ComboBox_Page.Items.Add("Search (WiFiPair is not installed -> Ozmo driver installed)");
			ComboBox_Page.Items.Add("Search (WiFiPair and Ozmo driver are not installed");
			ComboBox_Page.Items.Add("Device Info 1");
			ComboBox_Page.Items.Add("Device Info 2");
			ComboBox_Page.Items.Add("Update FW");
			ComboBox_Page.Items.Add("Success");
			ComboBox_Page.Items.Add("Fail");
			ComboBox_Page.Items.Add("FW file failed (Error : 101)");
			ComboBox_Page.Items.Add("Device not support (File Error : 102)");
		}
	}

	/// <summary>
	/// Debug preview that hides every page, then shows one with sample data so each page's layout
	/// can be checked without a device.
	/// </summary>
	private void OnSelectPage(object sender, SelectionChangedEventArgs e)
	{
		Page_Search.Visibility = Visibility.Hidden;
		Page_Info.Visibility = Visibility.Hidden;
		Page_Success.Visibility = Visibility.Hidden;
		Page_Fail.Visibility = Visibility.Hidden;
		Page_UpdateFW.Visibility = Visibility.Hidden;
		Page_UpdateFW.Visibility = Visibility.Hidden;
		switch (ComboBox_Page.SelectedIndex)
		{
		case 0:
			Page_Search.Visibility = Visibility.Visible;
			Btn_Pair.Visibility = Visibility.Visible;
			Btn_Next.Visibility = Visibility.Hidden;
			Btn_Cancel.Visibility = Visibility.Hidden;
			Msg2.Text = FindResource("PAGE_SEARCH_MSG2").ToString();
			Msg4.Text = FindResource("PAGE_SEARCH_MSG4").ToString();
			Msg2.Visibility = Visibility.Visible;
			Msg3.Visibility = Visibility.Visible;
			Msg4.Visibility = Visibility.Visible;
			Msg5.Visibility = Visibility.Visible;
			Msg6.Visibility = Visibility.Visible;
			if (Msg2.Text == "_")
			{
				Msg2.Text = " ";
			}
			if (Msg3.Text == "_")
			{
				Msg3.Text = " ";
			}
			if (Msg4.Text == "_")
			{
				Msg4.Text = " ";
			}
			if (Msg5.Text == "_")
			{
				Msg5.Text = " ";
			}
			if (Msg6.Text == "_")
			{
				Msg6.Text = " ";
			}
			break;
		case 1:
			Page_Search.Visibility = Visibility.Visible;
			Btn_Pair.Visibility = Visibility.Hidden;
			Btn_Next.Visibility = Visibility.Visible;
			Btn_Cancel.Visibility = Visibility.Hidden;
			Msg2.Text = FindResource("PAGE_SEARCH_MSG2_NO_DRIVER").ToString();
			Msg4.Text = FindResource("PAGE_SEARCH_MSG4_NO_DRIVER").ToString();
			Msg2.Visibility = Visibility.Visible;
			Msg3.Visibility = Visibility.Visible;
			Msg4.Visibility = Visibility.Visible;
			Msg5.Visibility = Visibility.Visible;
			Msg6.Visibility = Visibility.Visible;
			if (Msg2.Text == "_")
			{
				Msg2.Text = " ";
			}
			if (Msg3.Text == "_")
			{
				Msg3.Text = " ";
			}
			if (Msg4.Text == "_")
			{
				Msg4.Text = " ";
			}
			if (Msg5.Text == "_")
			{
				Msg5.Text = " ";
			}
			if (Msg6.Text == "_")
			{
				Msg6.Text = " ";
			}
			break;
		case 2:
			Page_Search.Visibility = Visibility.Visible;
			Btn_Pair.Visibility = Visibility.Hidden;
			Btn_Next.Visibility = Visibility.Hidden;
			Btn_Cancel.Visibility = Visibility.Visible;
			Msg2.Text = FindResource("PAGE_SEARCH_MSG2_NO_DRIVER").ToString();
			Msg4.Text = FindResource("PAGE_SEARCH_MSG4_NO_DRIVER").ToString();
			Msg2.Visibility = Visibility.Visible;
			Msg3.Visibility = Visibility.Visible;
			Msg4.Visibility = Visibility.Visible;
			Msg5.Visibility = Visibility.Visible;
			Msg6.Visibility = Visibility.Visible;
			if (Msg2.Text == "_")
			{
				Msg2.Text = " ";
			}
			if (Msg3.Text == "_")
			{
				Msg3.Text = " ";
			}
			if (Msg4.Text == "_")
			{
				Msg4.Text = " ";
			}
			if (Msg5.Text == "_")
			{
				Msg5.Text = " ";
			}
			if (Msg6.Text == "_")
			{
				Msg6.Text = " ";
			}
			break;
		// Cases 3 and 4 repeat the two info-page layouts that SearchDeviceForUpdate chooses
		// between: update available, and already current.
		case 3:
			Text_IsTheLastVersion.Visibility = Visibility.Hidden;
			Btn_UpdateFW.Visibility = Visibility.Visible;
			Btn_Repair.Visibility = Visibility.Hidden;
			Btn_Info_Finish.Visibility = Visibility.Hidden;
			Page_Info.Visibility = Visibility.Visible;
			Text_DeviceName.Text = "IXVEVO Wi-Fi Touch Mouse";
			Text_DeviceMacAddr.Text = "380DD400CF47";
			Text_DeviceVerFW.Text = "2.02.03.001";
			DeviceInfo_SmallGap.Visibility = Visibility.Hidden;
			DeviceInfo_LargeGap.Visibility = Visibility.Visible;
			break;
		case 4:
			Text_IsTheLastVersion.Visibility = Visibility.Visible;
			Btn_UpdateFW.Visibility = Visibility.Hidden;
			Btn_Repair.Visibility = Visibility.Visible;
			Btn_Info_Finish.Visibility = Visibility.Visible;
			Page_Info.Visibility = Visibility.Visible;
			Text_DeviceName.Text = "IXVEVO Wi-Fi Touch Mouse";
			Text_DeviceMacAddr.Text = "380DD400CF47";
			Text_DeviceVerFW.Text = FirmwareVersion.Text;
			DeviceInfo_SmallGap.Visibility = Visibility.Visible;
			DeviceInfo_LargeGap.Visibility = Visibility.Hidden;
			break;
		// Shows the update page a quarter full, 250 of 1000, with the state 2 text.
		case 5:
			Page_UpdateFW.Visibility = Visibility.Visible;
			Progress.Value = 250.0;
			Msg_UpdateState.Text = FindResource("UPDATE_STATE_2").ToString();
			break;
		case 6:
			Page_Success.Visibility = Visibility.Visible;
			break;
		case 7:
			// Fills the fail text with an example code of 27.
			ShowErrorMsg(27u);
			Page_Fail.Visibility = Visibility.Visible;
			break;
		// These cases repeat the startup error boxes for codes 101 and 102 but, unlike startup, do
		// not close the window.
		case 8:
			Page_Search.Visibility = Visibility.Visible;
			MessageBox.Show(FindResource("CHECK_SUM_ERROR").ToString() + " (" + FindResource("ERROR").ToString() + ":101)", FindResource("ERROR").ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			break;
		case 9:
			Page_Search.Visibility = Visibility.Visible;
			MessageBox.Show(FindResource("CHECK_SUM_ERROR").ToString() + " (" + FindResource("ERROR").ToString() + ":102)", FindResource("ERROR").ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			break;
		}
	}
}
