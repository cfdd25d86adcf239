/*
 * MasterViewManager builds device read, log and mode requests and passes them to the
 * SerialComManager singleton in three ways. Selective reads join row-range lists from
 * CreateTRCListForSelectiveParams into one ALL_PARAM_READ_REQUEST. All-parameter reads fill the
 * shared LstConfigObjects with per-object instance counts and then call SendCommandForAllParams.
 * Home and status reads fill LstAllInstanceConfigObjects with row pairs per object and then call
 * CreateTRCListForAllInstances. Each of these reads clears its collection before refilling it, so
 * every call replaces what the previous call left.
 */
namespace Fieldbus.ConfigurationManager
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Fieldbus.CommunicationManager;
	using Fieldbus.DAL;
	using Fieldbus.DAL.DTO;
	using Fieldbus.DAL.Constants;
	using System.Security.Permissions;
	using System.IO;
	using System.Security;
	using Microsoft.Win32;
	using NLog;
	using Fieldbus.LogUtility;
	using ConfigurationObject = Fieldbus.DAL.Constants.Enums.ConfigurationObject;
	using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;
	using DEVICEMODE = Fieldbus.DAL.Constants.Enums.DEVICEMODE;

	public class MasterViewManager
	{
		#region Data members
		/// <summary>
		/// The only CommandsManager this class uses; its LstConfigObjects and
		/// LstAllInstanceConfigObjects persist between calls on the same MasterViewManager.
		/// </summary>
		readonly CommandsManager _commandManager = new CommandsManager();
		#endregion

		#region Read Request Methods
		/// <summary>
		/// Read configurable parameters for FW v1.1.9 and above
		/// </summary>
		public void ReadValveData()
		{
			// Like most public reads here, failures are logged rather than thrown, so the caller
			// cannot tell whether the request went out.
			try
			{
				// Asks for rows 2 to 19 on each of 32 valve instances; SendCommand takes the list
				// by ref, hence the ToList into a local.
				List<byte> lstCommand = _commandManager.CreateTRCListForSelectiveParams(2, 19, 32,
					ConfigurationObject.VALVE).ToList();
				SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.ALL_PARAM_READ_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// Requests every parameter of the 32 valve instances instead of a row range.
		/// </summary>
		private void ReadValveAllParamData()
		{
			_commandManager.LstConfigObjects.Clear();
			_commandManager.LstConfigObjects.Add(ConfigurationObject.VALVE, 32);
			_commandManager.SendCommandForAllParams();
		}

		/// <summary>
		/// Get a selective IOConfig params
		/// </summary>
		public void ReadIOConfigData()
		{
			try
			{
				// Reads rows 3 to 37 of the three IOCONFIG instances, whereas ReadPortConfigData
				// starts one row earlier and ends one row earlier (2 to 36).
				List<byte> lstCommand = _commandManager.CreateTRCListForSelectiveParams(3, 37, 3,
					ConfigurationObject.IOCONFIG).ToList();
				SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.ALL_PARAM_READ_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		private void ReadAllIOConfigData()
		{
			try
			{
				// Instance counts per object: 3 IOCONFIG, 24 digital inputs, 24 digital outputs
				// and 12 IO-Link ports.
				_commandManager.LstConfigObjects.Clear();
				_commandManager.LstConfigObjects.Add(ConfigurationObject.IOCONFIG, 3);
				_commandManager.LstConfigObjects.Add(ConfigurationObject.DI, 24);
				_commandManager.LstConfigObjects.Add(ConfigurationObject.DO, 24);
				_commandManager.LstConfigObjects.Add(ConfigurationObject.IOLINK, 12);

				_commandManager.SendCommandForAllParams();
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}
		/// <summary>
		/// Read Port Configuration parameters for FW v1.1.9 and above
		/// </summary>
		public void ReadPortConfigData()
		{
			try
			{
				// Same row range and instance count as PortConfigViewManager.ReadPortData, which
				// builds the request with its own CommandsManager.
				List<byte> lstCommand = _commandManager.CreateTRCListForSelectiveParams(2, 36, 3,
					ConfigurationObject.IOCONFIG).ToList();
				SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.ALL_PARAM_READ_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// Method to fetch 44, 47 rows data
		/// </summary>
		public void ReadPLCConnectionStatus(bool isUSBChecked)
		{
			try
			{
				// This empty list is replaced in both branches below.
				List<byte> lstcommand = new List<byte>();
				// With USB checked only system row 47 is read; otherwise rows 47 and 44 are
				// joined, with 47 first.
				if (isUSBChecked)
				{
					lstcommand = CommandsManager.CreateTRCListForReadForceParams(1, 1, 47, ConfigurationObject.SYSTEM).ToList();
				}
				else
				{
					lstcommand = CommandsManager.CreateTRCListForReadForceParams(1, 1, 47, ConfigurationObject.SYSTEM).
						Concat(CommandsManager.CreateTRCListForReadForceParams(1, 1, 44, ConfigurationObject.SYSTEM)).ToList();
				}

				SerialComManager.Instance.SendCommand(ref lstcommand, CMDID.ALL_PARAM_READ_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// Read software and hardware version and serial number of device for FW v1.1.9 and above
		/// </summary>
		public void ReadModSpecData()
		{
			try
			{
				// This request carries no payload list; SendModelSpecCommand takes only the
				// command ID.
				SerialComManager.Instance.SendModelSpecCommand(CMDID.MODSPEC_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// Requests every parameter of the three IOCONFIG instances, the all-parameter form of
		/// ReadPortConfigData.
		/// </summary>
		private void ReadAllPortConfigData()
		{
			_commandManager.LstConfigObjects.Clear();
			_commandManager.LstConfigObjects.Add(ConfigurationObject.IOCONFIG, 3);
			_commandManager.SendCommandForAllParams();
		}

		/// <summary>
		/// Read System Configuration parameters for FW v1.1.9 and above
		/// </summary>
		public void ReadSystemConfigData()
		{
			try
			{
				// Seven selective reads are joined into one ALL_PARAM_READ_REQUEST: three
				// COMM ranges over 3 instances and four SYSTEM ranges over 1
				// instance, sent in the order listed.
				List<byte> lstCommand = _commandManager.CreateTRCListForSelectiveParams(22, 22, 3, ConfigurationObject.COMM).
					Concat(_commandManager.CreateTRCListForSelectiveParams(11, 17, 3, ConfigurationObject.COMM)).
					Concat(_commandManager.CreateTRCListForSelectiveParams(4, 4, 3, ConfigurationObject.COMM)).
					Concat(_commandManager.CreateTRCListForSelectiveParams(8, 8, 1, ConfigurationObject.SYSTEM)).
					Concat(_commandManager.CreateTRCListForSelectiveParams(26, 28, 1, ConfigurationObject.SYSTEM)).
					Concat(_commandManager.CreateTRCListForSelectiveParams(22, 22, 1, ConfigurationObject.SYSTEM)).
					Concat(_commandManager.CreateTRCListForSelectiveParams(30, 47, 1, ConfigurationObject.SYSTEM)).ToList();
				SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.ALL_PARAM_READ_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// SYSTEM is sent with one instance and COMM with three, matching the instance counts in
		/// ReadSystemConfigData.
		/// </summary>
		private void ReadAllSystemAndCOMMData()
		{
			_commandManager.LstConfigObjects.Clear();
			_commandManager.LstConfigObjects.Add(ConfigurationObject.SYSTEM, 1);
			_commandManager.LstConfigObjects.Add(ConfigurationObject.COMM, 3);
			_commandManager.SendCommandForAllParams();
		}
		#region Home
		/// <summary>
		/// The collection maps each object to a dictionary of row pairs, such as {29, 47}, and
		/// CreateTRCListForAllInstances turns it into the request.
		/// </summary>
		public void ReadStatusData()
		{
			try
			{
				// Cleared first because Dictionary.Add throws ArgumentException on a key already
				// present from an earlier call.
				_commandManager.LstAllInstanceConfigObjects.Clear();
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.IOCONFIG,
					new Dictionary<int, int>() { { 3, 37 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.VALVE,
					new Dictionary<int, int>() { { 5, 11 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.DO,
					new Dictionary<int, int>() { { 7, 7 }, { 10, 10 } });
				// A single row is given as an equal pair, as in {61, 61}. Pairs are keyed by their
				// first number, so two pairs with the same start in one initializer would throw.
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.SYSTEM,
					new Dictionary<int, int>() { { 16, 17 }, { 29, 47 }, { 61, 61 } });
			
				_commandManager.CreateTRCListForAllInstances();
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		public void ReadHomeData()
		{
			try
			{
				_commandManager.LstAllInstanceConfigObjects.Clear();
				// The home screen reads IOCONFIG from row 2 rather than row 3 as in
				// ReadStatusData.
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.IOCONFIG,
					new Dictionary<int, int>() { { 2, 37 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.VALVE,
					new Dictionary<int, int>() { { 5, 11 }, { 20, 20 } });
				// Keys are listed out of row order (4, 11, 6, 17). Reading Dictionary entries back
				// in insertion order is common but not guaranteed, so the request order can differ
				// from the row order.
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.COMM,
					new Dictionary<int, int>() { { 4, 4 }, { 11, 11 }, { 6, 6 }, { 17, 17 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.DI,
					new Dictionary<int, int>() { { 5, 6 }, { 8, 8 }, { 10, 10 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.DO,
					new Dictionary<int, int>() { { 5, 7 }, { 10, 10 }, { 19, 19 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.IOLINK,
					new Dictionary<int, int>() { { 5, 6 }, { 36, 36 }, { 32, 32 } });
				// {15, 57} spans 43 system rows, the widest range in this method.
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.SYSTEM,
					new Dictionary<int, int>() { { 5, 5 }, { 15, 57 }, { 61, 61 } });
				_commandManager.LstAllInstanceConfigObjects.Add(ConfigurationObject.MODULE,
					new Dictionary<int, int>() { { 6, 7 }, { 12, 13 }, { 15, 15 }, { 18, 18 } });
				_commandManager.CreateTRCListForAllInstances();
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		public void ReadAllParamsForHome()
		{
			try
			{
				// As in the other all-parameter reads, the list is cleared first, so entries left
				// by an earlier call neither stay in it nor make Add throw.
				_commandManager.LstConfigObjects.Clear();
				_commandManager.LstConfigObjects.Add(ConfigurationObject.IOCONFIG, 3);
				_commandManager.LstConfigObjects.Add(ConfigurationObject.SYSTEM, 1);
				_commandManager.LstConfigObjects.Add(ConfigurationObject.COMM, 3);
				_commandManager.LstConfigObjects.Add(ConfigurationObject.VALVE, 32);

				_commandManager.SendCommandForAllParams();
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// Read particular log data
		/// </summary>
		/// <param name="CommandIdentifier"></param>
		public void ReadLogsData(byte CommandIdentifier)
		{
			// The payload is the single identifier byte supplied by the caller.
			List<byte> lstCommand = new List<byte>();
			lstCommand.Add(CommandIdentifier);
			// Unlike the reads above, there is no try/catch here, so exceptions from SendCommand
			// reach the caller.
			SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.LOG_READ_REQUEST);
		}

		/// <summary>
		/// Read serialnumber of device for FW v1.1.9 and above
		/// </summary>
		public void ReadSerialNumber()
		{
			// Sent through SendModelSpecCommand without a payload, like ReadModSpecData, but
			// without exception logging.
			SerialComManager.Instance.SendModelSpecCommand(CMDID.SERIALNUM_REQUEST);
		}

		/// <summary>
		/// Request device mode for FW v1.1.9 and above
		/// </summary>
		public void RequestDeviceMode(DEVICEMODE deviceMode)
		{
			List<byte> lstCommand = new List<byte>();
			// Convert.ToByte takes the enum's numeric value and throws OverflowException above 255
			// or below 0; with no catch here, that exception reaches the caller.
			lstCommand.Add(Convert.ToByte(deviceMode));
			SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.DEVICEMODE_REQUEST);
		}

		/// <summary>
		/// Release device mode for FW v1.1.9 and above
		/// </summary>
		public void ReleaseDeviceMode(DEVICEMODE deviceMode)
		{
			// Built the same way as RequestDeviceMode, differing only in the command ID, so
			// request and release for one mode carry the same byte.
			List<byte> lstCommand = new List<byte>();
			lstCommand.Add(Convert.ToByte(deviceMode));
			SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.DEVICEMODE_RELEASE);
		}

		/// <summary>
		/// Read File header Version details - FIle header Version ,ATO Version and parter Number
		/// </summary>
		public void ReadAllFileHeaders()
		{
			// Issues the file-header read with no payload through the same model-spec path as the
			// serial number read.
			SerialComManager.Instance.SendModelSpecCommand(CMDID.Read_AllFileNames);
		}
		#endregion
		#endregion
	}
}
